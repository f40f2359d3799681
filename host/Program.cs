// The start: builds scene 0 and plays it, one line of standard input a frame (see README).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

// Makes float parsing of axis values and the number formats of the status line use a dot whatever
// the machine's locale.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
string[] axisNames = { "Vertical", "Vertical2", "Horizontal", "Mouse X", "Mouse Y" };
string[] buttonNames = { "Fire1", "Fire2", "Fire3", "Return", "R" };
bool quit = false;
// Game code calling Application.Quit sets this: the frame loop stops after that step, its status
// line still prints, and reading then ends.
Application.quitting += () => quit = true;
Scene.Build();

string line;
while (!quit && (line = Console.ReadLine()) != null)
{
    int frames = 1;
    // Input holds only what this line names; an axis or button left out reads as zero or released
    // for all its frames.
    Input.axes.Clear();
    Input.held.Clear();
    foreach (var word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
    {
        var parts = word.Split('=', 2);
        var name = parts[0].Replace('_', ' ');
        // For example "Fire1 Vertical=0.5 *50" holds Fire1 and sets Vertical to 0.5 for 50 frames,
        // with GetButtonDown true only on the first, and not at all if the line before held Fire1
        // too; an underscore stands for a space, as in Mouse_X=1.
        if (word.StartsWith('*') && int.TryParse(word[1..], out var count))
            frames = count;
        else if (name.Contains('.'))
            Call(name, parts.ElementAtOrDefault(1));
        else if (parts.Length == 2 && axisNames.Contains(name) && float.TryParse(parts[1], out var value))
            Input.axes[name] = value;
        else if (parts.Length == 1 && buttonNames.Contains(name))
            Input.held.Add(name);
        else
            Console.WriteLine("unknown: " + word);
    }
    for (int i = 0; i < frames && !quit; i++)
    {
        Engine.Step();
    }
    Console.WriteLine(Status());
}

// Calls a public method on the scene's object of that type, as a UI button would.
static void Call(string name, string argument)
{
    var parts = name.Split('.');
    var type = typeof(GameManager).Assembly.GetType(parts[0]);
    var method = type?.GetMethod(parts[1]);
    // Type.Method needs a method with no parameters, Type.Method=value one with exactly one, and
    // the type must be a component.
    if (method == null || !type.IsSubclassOf(typeof(Component)) || method.GetParameters().Length != (argument == null ? 0 : 1))
    {
        Console.WriteLine("unknown: " + name);
        return;
    }
    var target = typeof(UnityEngine.Object).GetMethod("FindAnyObjectByType").MakeGenericMethod(type).Invoke(null, null);
    // Convert.ChangeType turns the text into the parameter's type, so Type.Method=3 passes an int
    // 3 to an int parameter.
    method.Invoke(target, argument == null ? null : new[] { Convert.ChangeType(argument, method.GetParameters()[0].ParameterType) });
}

static string Status()
{
    static string Show(string name, Gauge gauge) => $"{name} {gauge.inputValue:F1}{(gauge.redLight.activeSelf ? " red" : "")}{(gauge.greenLight.activeSelf ? " green" : "")}";
    var ui = Scene.ui;
    var held = Scene.grabber.currentObj;
    var state = GameManager.gameOver ? "over" : !GameManager.isStarted ? "not started" : GameManager.isPaused ? "paused" : "running";
    var dialogue = Scene.dialogue.paragraphText;
    return $"t={Time.time:F2} pos={Scene.player.transform.position} | {Show("speed", ui.GaugeSpeed)} | {Show("boost", ui.GaugeBoost)} | {Show("climb", ui.GaugeClimb)} | {Show("depth", ui.GaugeDepth)} | {Show("compass", ui.GaugeCompass)}"
        + $" | holds {(held != null ? held.gameObject.name : "nothing")} | game {state} {Scene.gameManager.pointText.text} | dialogue \"{(dialogue.gameObject.activeSelf ? dialogue.text : "")}\" | mouth {Scene.mouth.GetComponent<SpriteRenderer>().sprite?.name}";
}
