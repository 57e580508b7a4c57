// The engine's part, as Unity would play the scripts in src/: builds a scene's objects, runs the
// frame loop and passes the player's keys and mouse clicks. All it shows is computed by src/.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

// Reads one command per line from standard input and drives Engine, which builds scene Main1
// before the first command. Engine.Load goes through SceneManager, whose sceneLoaded event calls
// Build, so each load replaces the static polygons and curve that the commands read. Behaviours
// run only inside Frame or on a sent message, and hold and free change Input.held without running
// a frame.
Engine.Load("Main1");
string line;
while ((line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // An empty line, an unknown word or a wrong word count reaches the help text; a bad number or
    // key name throws from int.Parse or Enum.Parse, and nothing here catches it.
    switch ((words.FirstOrDefault(), words.Length))
    {
        case ("run", 2):
            for (int i = int.Parse(words[1]); i > 0; i--)
            {
                Engine.Frame();
            }
            break;
        case ("key", 2):
            Engine.Key(Enum.Parse<KeyCode>(words[1]));
            break;
        case ("hold", 2):
            Input.held.Add(Enum.Parse<KeyCode>(words[1]));
            break;
        case ("free", 2):
            Input.held.Remove(Enum.Parse<KeyCode>(words[1]));
            break;
        case ("down", 2):
            // Runs the handler at once on polygon 0 to 3, outside any frame and with no hit test.
            Engine.polygons[int.Parse(words[1])].gameObject.SendMessage("OnMouseDown");
            break;
        case ("up", 2):
            Engine.polygons[int.Parse(words[1])].gameObject.SendMessage("OnMouseUp");
            break;
        case ("set", 3):
            // Each behaviour with a public field of that name gets the value, parsed in the
            // invariant culture so decimals need a dot; behaviours without the field are skipped.
            foreach (var behaviour in GameObject.FindObjectsOfType<MonoBehaviour>())
            {
                var field = behaviour.GetType().GetField(words[1]);
                field?.SetValue(behaviour, Convert.ChangeType(words[2], field.FieldType, CultureInfo.InvariantCulture));
            }
            break;
        case ("show", 1):
            Console.WriteLine("scene " + SceneManager.activeScene);
            for (int i = 0; i < Engine.polygons.Length; i++)
            {
                var polygon = Engine.polygons[i];
                var outline = polygon.GetComponent<LineRenderer>();
                Console.WriteLine(FormattableString.Invariant($"polygon {i}: rotation {polygon.rotation:0.####} rollSpeed {polygon.rollSpeed:0.####} red point {polygon.redPoint.transform.position}"));
                Console.WriteLine("  outline " + string.Join(" ", Enumerable.Range(0, outline.positionCount).Select(outline.GetPosition)));
            }
            var curve = Engine.curve.GetComponent<LineRenderer>();
            // DefaultIfEmpty gives one 0 for an empty curve, so Min and Max print 0 instead of
            // throwing.
            var heights = Enumerable.Range(0, curve.positionCount).Select(i => curve.GetPosition(i).y).DefaultIfEmpty();
            Console.WriteLine(FormattableString.Invariant($"curve: {curve.positionCount} points, newest {(curve.positionCount > 0 ? curve.GetPosition(0) : null)}, y from {heights.Min():0.####} to {heights.Max():0.####}"));
            break;
        default:
            Console.WriteLine("commands: run N | key K | hold K | free K | down I | up I | set NAME VALUE | show");
            break;
    }
}

public static class Engine
{
    public static Polygon[] polygons;
    public static CurveDrawer curve;
    static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

    /// <summary>
    /// Runs before Load's first call, so Build is hooked to sceneLoaded before any scene loads.
    /// </summary>
    static Engine()
    {
        SceneManager.sceneLoaded += Build;
    }

    public static void Load(string scene) => SceneManager.LoadScene(scene);

    // four regular polygons of radius 1, a vertex at the top, closed; a CurveDrawer of their heights
    static void Build(string scene)
    {
        new GameObject("Main").AddComponent<Main>();
        polygons = new Polygon[4];
        for (int i = 0; i < polygons.Length; i++)
        {
            int sides = i + 3;
            var polygon = new GameObject("Polygon" + sides).AddComponent<Polygon>();
            polygon.gameObject.AddComponent<LineRenderer>();
            // Centres at -4.5, -1.5, 1.5 and 4.5, all at y 2, from triangle to hexagon;
            // polygons[1] is the square.
            polygon.transform.position = new Vector3(i * 3 - 4.5f, 2);
            // k % sides makes the last of the sides + 1 points repeat the first, so the square
            // gets (0,1), (-1,0), (0,-1), (1,0), (0,1).
            polygon.points = Enumerable.Range(0, sides + 1).Select(k => Math.PI / 2 + Math.PI * 2 * (k % sides) / sides).Select(a => new Vector3((float)Math.Cos(a), (float)Math.Sin(a))).ToArray();
            polygon.redPoint = new GameObject("RedPoint");
            // With the polygon as parent, the red point's position is stored as an offset from the
            // polygon's centre.
            polygon.redPoint.transform.parent = polygon.transform;
            polygon.test = false;
            polygon.easyMode = scene.StartsWith("Easy");
            polygons[i] = polygon;
        }
        curve = new GameObject("Curve").AddComponent<CurveDrawer>();
        curve.gameObject.AddComponent<LineRenderer>();
        curve.offset = new Vector3(0, -2, 0);
        curve.polygons = polygons;
    }

    // one frame: Start on the behaviours not yet started, then FixedUpdate, then Update
    public static void Frame()
    {
        foreach (var message in new[] { "Start", "FixedUpdate", "Update" })
        {
            // Behaviours are found anew for each message, so every Start comes before any
            // FixedUpdate. Objects that a scene load makes mid-frame get this frame's remaining
            // messages now and their Start in the next frame.
            foreach (var behaviour in GameObject.FindObjectsOfType<MonoBehaviour>())
            {
                // started.Add is false for a behaviour seen before, so Start goes out once per
                // behaviour; a new scene's new instances get their own Start.
                if (message != "Start" || started.Add(behaviour))
                {
                    behaviour.gameObject.SendMessage(message);
                }
            }
        }
    }

    public static void Key(KeyCode key)
    {
        // The key counts as pressed for exactly this one Frame.
        Input.pressed.Add(key);
        Frame();
        Input.pressed.Clear();
    }
}
