// Starts at the main menu and reads one command a line until the input ends or the game quits.
using System;

Game.Begin();
for (string line; !Game.quit && (line = Console.ReadLine()) != null;)
    Game.Command(line);
