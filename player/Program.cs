using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: loads the menu scene and plays the host's part from standard input, a line at a
/// time: "click NAME" clicks the object of that name, "wait SECONDS" runs that much game time.
/// After each line it prints what the screen shows and the coins.
/// </summary>
public static class Program
{
    public static void Main()
    {
        var menu = new MenuScene().Activate();
        Status(menu);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            var argument = words.Length > 1 ? words[1] : "";
            switch (words[0])
            {
                case "click":
                    var target = GameObject.Find(argument);
                    if (target == null) Console.WriteLine($"> no object named {argument} is showing");
                    else Host.Click(target);
                    Host.Frame();
                    break;
                case "wait":
                    Host.Run(float.Parse(argument, CultureInfo.InvariantCulture));
                    break;
                default:
                    Console.WriteLine("> commands: click NAME, wait SECONDS");
                    break;
            }
            Status(menu);
        }
    }

    private static void Status(MenuScene menu) =>
        Console.WriteLine($"> screen: {menu.Screen()}, coins: {menu.ShopManager.CurrentCoins}{(GeneralSettings.IsBlockInput ? ", input blocked" : "")}");
}
