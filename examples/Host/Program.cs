// Starts the game and plays it from standard input, one command a line.
using System;

var host = new GameHost(Console.Out);
string line;
while (host.Running && (line = Console.ReadLine()) != null && host.Run(line)) { }
