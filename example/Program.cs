/*
 * Registers the host's scene and prefab builders, clears the practice flag when the race round is
 * asked for, loads the starting scene, then reads standard input until it ends. Each line is split
 * on spaces and passed to Run, which turns the first word into a host Engine call or a printout of
 * the active object tree. Any line it does not recognise prints the usage text.
 */
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: loads the scene named in args (StoryPage when none; "RacePage race" for the race round) and drives the game from typed commands:
/// wait S, tap NAME, drag NAME TARGET, show [NAME].
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // Registration comes first because the LoadScene call below names a scene that these
        // builders supply.
        Scenes.Register();
        // "RacePage race" enters the race round, as map stage 5 leaves it.
        if (args.Length > 1 && args[1] == "race")
            GameDataManager.Instance.isPractice = false;
        SceneManager.LoadScene(args.Length > 0 ? args[0] : "StoryPage");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // RemoveEmptyEntries drops empty words, so "tap   Skip" still gives two words and a
            // blank line gives none.
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            Run(words);
        }
    }

    static void Run(string[] words)
    {
        string command = words[0];
        if (command == "wait" && words.Length == 2)
        {
            // The invariant culture reads "0.5" as a half in any locale; a non-numeric value
            // throws FormatException, and nothing here catches it.
            Engine.Step(float.Parse(words[1], CultureInfo.InvariantCulture));
            return;
        }
        if (command == "show")
        {
            // With no name, the tree starts at the Canvas-tagged root; words after the name are
            // ignored.
            GameObject root = words.Length > 1 ? Find(words[1]) : GameObject.FindGameObjectWithTag("Canvas");
            if (root != null)
                Show(root, 0);
            return;
        }
        // tap takes exactly two words and drag exactly three; any other count falls through to the
        // usage text.
        if ((command == "tap" && words.Length == 2) || (command == "drag" && words.Length == 3))
        {
            GameObject go = Find(words[1]);
            GameObject target = words.Length == 3 ? Find(words[2]) : null;
            // Find has already printed which name was missing, so a miss just returns.
            if (go == null || (words.Length == 3 && target == null))
                return;
            // drag passes the target's world position, not the target object.
            bool done = target == null ? Engine.Tap(go) : Engine.Drag(go, target.transform.position);
            if (!done)
                Console.WriteLine("blocked: wait for the page to settle");
            return;
        }
        Console.WriteLine("commands: wait S | tap NAME | drag NAME TARGET | show [NAME]");
    }

    static GameObject Find(string name)
    {
        // GameObject.Find returns only active objects, so a hidden object reads as missing.
        GameObject go = GameObject.Find(name);
        if (go == null)
            Console.WriteLine("no active object " + name);
        return go;
    }

    static void Show(GameObject go, int depth)
    {
        // Returning here also skips the inactive object's whole subtree; each level indents two
        // spaces, so "Skip" at depth 1 prints as "  Skip (300, 450)".
        if (!go.activeInHierarchy)
            return;
        StringBuilder sb = new StringBuilder(new string(' ', depth * 2));
        Vector3 p = go.transform.position;
        // "0.##" drops trailing zeros: 300 prints as "300" and 12.5 as "12.5".
        sb.AppendFormat(CultureInfo.InvariantCulture, "{0} ({1:0.##}, {2:0.##})", go.name, p.x, p.y);
        SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
        if (sr != null)
            sb.AppendFormat(CultureInfo.InvariantCulture, " sprite={0} alpha={1:0.##}{2}", sr.sprite == null ? "none" : sr.sprite.name, sr.color.a, sr.enabled ? "" : " off");
        Image image = go.GetComponent<Image>();
        if (image != null)
            sb.AppendFormat(CultureInfo.InvariantCulture, " sprite={0} alpha={1:0.##} fill={2:0.##}", image.sprite == null ? "none" : image.sprite.name, image.color.a, image.fillAmount);
        Text text = go.GetComponent<Text>();
        if (text != null)
            sb.AppendFormat(" text=\"{0}\"", text.text);
        Console.WriteLine(sb.ToString());
        for (int i = 0; i < go.transform.childCount; i++)
            Show(go.transform.GetChild(i).gameObject, depth + 1);
    }
}
