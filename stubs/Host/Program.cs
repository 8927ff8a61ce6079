// Stand-in for the browser plug-in that hosts the game: it starts App and plays it from standard input,
// one action a line (type TEXT, key Enter, click NAME), printing the visible screen after each.
System.Windows.Interop.BrowserPlugin.Run(() => new CowsNBulls.App(), System.Console.In, System.Console.Out);
