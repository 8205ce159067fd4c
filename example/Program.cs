/*
 * Starts the scene in real time and reads console commands until quit.
 */
using System;

public static class Program {
	public static void Main(){
		Host.RealTime = true;
		Host.Start();
		Console.WriteLine("Copter: type show, click NAME, hold, release, wait SECONDS or quit.");
		Host.Run(Console.In, Console.Out);
	}
}
