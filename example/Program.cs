// The start: builds the scene, feeds standard input to it a line a frame, then prints the board.
using System;

int seed = 0;
for (int i = 0; i + 1 < args.Length; i++)
	if (args[i] == "--seed")
		seed = int.Parse(args[i + 1]);

Scene scene = new Scene(seed, Console.Out);
string line;
while ((line = Console.ReadLine()) != null)
	scene.Feed(line);
Console.Write(scene.Board());
