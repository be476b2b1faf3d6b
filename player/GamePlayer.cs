// Part of the stand-in Unity player: the typed commands that stand in for the mouse, keyboard and screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Start loads a scene and runs one frame. Run splits a typed line and Execute carries out the
    /// command, usually followed by a frame. ReportExceptions then prints only the exceptions
    /// recorded since the last report.
    /// </summary>
    public class GamePlayer
    {
        /// <summary>
        /// "help" matches no case in Execute, so it and any unknown word fall to the default
        /// branch, which prints this text.
        /// </summary>
        public const string Help = @"commands:
  click Script[.Method] [index]   call the handler a click on that object invokes (the index-th active one);
                                  a button's object name clicks that button
  point Script [index]            move the pointer onto that object (its pointer-enter handlers are called)
  mouse X Y                       move the pointer to screen pixels
  choose Name Entry               pick the Entry-th option (from 0) of the dropdown of that object name
  press Key | hold Key | release Key   a key or mouse button (Mouse0) for one frame, held, or let go
  gui Label                       click an on-screen debug (OnGUI) button
  wait Seconds                    let game time pass
  screen                          print the active objects with their texts and positions
  quit";

        readonly TextWriter _out;
        /// <summary>The pointer's event, as an event system keeps it: what the pointer is over.</summary>
        readonly PointerEventData _pointer = new PointerEventData(null);
        /// <summary>
        /// How many Engine.Exceptions entries have already been printed; ReportExceptions skips
        /// that many, and Start sets it back to 0 after Engine.Reset.
        /// </summary>
        int _exceptionsSeen;
        /// <summary>
        /// Set by "quit"; Quit is also true once Engine.QuitRequested is.
        /// </summary>
        bool _quit;

        public GamePlayer(TextWriter output)
        {
            _out = output;
        }

        public bool Quit => _quit || Engine.QuitRequested;

        public void Start(string scene)
        {
            // A null scene loads index 0, a number loads that index (e.g. "2"), and anything else
            // is loaded as a scene name.
            Engine.Reset();
            _exceptionsSeen = 0;
            Scenes.Register();
            if (scene == null)
                Engine.LoadScene(0);
            else if (int.TryParse(scene, out var index))
                Engine.LoadScene(index);
            else
                Engine.LoadScene(scene);
            // One frame runs so start-up errors are printed before the first command is read.
            Engine.RunFrame();
            ReportExceptions();
        }

        public void Run(string line)
        {
            // Empty entries are dropped, so "  click  Foo 1" gives ["click", "Foo", "1"], and a
            // blank line does nothing.
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return;
            try
            {
                Execute(words[0], words.Skip(1).ToArray());
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is InvalidOperationException)
            {
                // Argument, format and invalid-operation exceptions are printed with "? "; any
                // other exception is added to Engine.Exceptions and printed below with "! ".
                _out.WriteLine("? " + e.Message);
            }
            catch (Exception e)
            {
                // A clicked handler's exception is logged and the player goes on, as in Unity.
                Engine.Exceptions.Add(e is TargetInvocationException ? e.InnerException : e);
            }
            // This also prints exceptions raised during the frames the command ran.
            ReportExceptions();
        }

        void Execute(string command, string[] args)
        {
            switch (command)
            {
                case "click":
                    // "Foo.Bar" names script Foo and method Bar; plain "Foo" leaves method null,
                    // so Click picks the default handler.
                    var parts = args[0].Split('.');
                    Click(Find(parts[0], Index(args, 1)), parts.Length > 1 ? parts[1] : null);
                    Engine.RunFrame();
                    break;
                case "point":
                    var target = Find(args[0], Index(args, 1)).gameObject;
                    // The shared _pointer is passed to every pointer-enter handler on the target,
                    // with pointerEnter set to that target.
                    Engine.SetPointer(Camera.main.WorldToScreenPoint(target.transform.position));
                    _pointer.pointerEnter = target;
                    foreach (var handler in target.GetComponents<IPointerEnterHandler>())
                        handler.OnPointerEnter(_pointer);
                    Engine.RunFrame();
                    break;
                case "mouse":
                    // Moving by pixels clears pointerEnter, so the pointer no longer counts as
                    // over the last pointed object.
                    _pointer.pointerEnter = null;
                    Engine.SetPointer(new Vector3(float.Parse(args[0], CultureInfo.InvariantCulture), float.Parse(args[1], CultureInfo.InvariantCulture), 0));
                    Engine.RunFrame();
                    break;
                // Entries count from 0. Find matches the name because a Dropdown is a Selectable,
                // and the cast needs that component to be a Dropdown.
                case "choose":
                    ((Dropdown)Find(args[0])).value = int.Parse(args[1]);
                    Engine.RunFrame();
                    break;
                // "press" takes two frames: key down for one, then key up for one.
                case "press":
                    Engine.SetKey(Key(args[0]), true);
                    Engine.RunFrame();
                    Engine.SetKey(Key(args[0]), false);
                    Engine.RunFrame();
                    break;
                case "hold":
                case "release":
                    // "hold" sets the key down and "release" sets it up, each followed by one
                    // frame.
                    Engine.SetKey(Key(args[0]), command == "hold");
                    Engine.RunFrame();
                    break;
                case "gui":
                    // The words are rejoined with single spaces, so "gui Start  Game" clicks the
                    // label "Start Game".
                    Engine.ClickGui(string.Join(" ", args));
                    Engine.RunFrame();
                    break;
                case "wait":
                    // No extra RunFrame here; RunSeconds advances the game time.
                    Engine.RunSeconds(float.Parse(args[0], CultureInfo.InvariantCulture));
                    break;
                case "screen":
                    PrintScreen();
                    break;
                case "quit":
                    _quit = true;
                    break;
                default:
                    _out.WriteLine(Help);
                    break;
            }
        }

        /// <summary>
        /// A missing index means 0; a non-numeric one throws FormatException, which is reported
        /// with "? ".
        /// </summary>
        static int Index(string[] args, int at) => args.Length > at ? int.Parse(args[at]) : 0;

        /// <summary>
        /// Parsing ignores case, so "mouse0" gives Mouse0; an unknown name throws
        /// ArgumentException.
        /// </summary>
        static KeyCode Key(string name) => (KeyCode)Enum.Parse(typeof(KeyCode), name, true);

        /// <summary>The index-th active object carrying a script of that type name.</summary>
        public static Component Find(string typeName, int index = 0)
        {
            // Components are matched by short class name, or, for Selectables, by object name, and
            // the index counts matches rather than objects. An object with two matching components
            // takes two positions.
            return Engine.ActiveObjects.SelectMany(o => o.GetComponents<Component>())
                .Where(c => c.GetType().Name == typeName || c is Selectable && c.name == typeName)
                .ElementAtOrDefault(index) ?? throw new ArgumentException($"no active {typeName} #{index}");
        }

        /// <summary>
        /// Calls the named handler, else what a click on the object calls: IPointerClickHandler, OnMouseDown, or its one
        /// click handler (OnClick_*, *_Click, Event_*). A parameter gets the clicked object or a blank event.
        /// </summary>
        public static void Click(Component component, string method = null)
        {
            // A Button clicked with no method named invokes its onClick listeners and nothing
            // else.
            if (method == null && component is Button button)
            {
                button.onClick.Invoke();
                return;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var methods = component.GetType().GetMethods(flags);
            // A named method wins, taking the first method of that name. Otherwise the order is
            // OnPointerClick, then OnMouseDown, then the single pattern match. Two pattern matches
            // make SingleOrDefault throw InvalidOperationException, reported with "? ".
            var handler = method != null
                ? methods.FirstOrDefault(m => m.Name == method)
                : methods.FirstOrDefault(m => m.Name == "OnPointerClick")
                  ?? methods.FirstOrDefault(m => m.Name == "OnMouseDown")
                  ?? methods.SingleOrDefault(m => m.Name.StartsWith("OnClick") || m.Name.StartsWith("OnCLick") || m.Name.EndsWith("_Click") || m.Name.StartsWith("Event_"));
            if (handler == null)
                throw new ArgumentException($"{component.GetType().Name} has no handler {method}");
            // A GameObject parameter gets the clicked object, a PointerEventData gets a new event
            // over it, and any other type gets Blank.
            var arguments = handler.GetParameters()
                .Select(p => p.ParameterType == typeof(GameObject) ? component.gameObject
                    : p.ParameterType == typeof(PointerEventData) ? new PointerEventData(null) { pointerEnter = component.gameObject } : Blank(p.ParameterType))
                .ToArray();
            // A handler that returns an IEnumerator is started as a coroutine on its
            // MonoBehaviour; any other return value is dropped.
            if (handler.Invoke(component, arguments) is IEnumerator routine && component is MonoBehaviour behaviour)
                behaviour.StartCoroutine(routine);
        }

        /// <summary>A blank event: its constructor gets nulls (an event's EventSystem).</summary>
        static object Blank(Type type) => Activator.CreateInstance(type, type.GetConstructors()[0].GetParameters().Select(_ => (object)null).ToArray());

        void PrintScreen()
        {
            // Printing starts from each active root object; the labels of on-screen debug buttons
            // come last.
            foreach (var root in Engine.ActiveObjects.Where(o => o.transform.parent == null))
                Print(root.transform, 0);
            foreach (var label in Engine.GuiLabels)
                _out.WriteLine("gui: " + label);
        }

        void Print(Transform t, int depth)
        {
            // Only enabled MonoBehaviours are listed, and a Text's string is shown only when it is
            // not empty.
            var scripts = t.GetComponents<MonoBehaviour>().Where(c => c.enabled).Select(c => c.GetType().Name);
            var text = t.GetComponent<Text>();
            var p = t.position;
            // Two spaces of indent per level, with the world position to two decimals, e.g. "(1.5,
            // 0, -10)".
            _out.WriteLine($"{new string(' ', depth * 2)}{t.name} [{string.Join(", ", scripts)}] ({p.x:0.##}, {p.y:0.##}, {p.z:0.##})"
                           + (text != null && !string.IsNullOrEmpty(text.text) ? $" \"{text.text}\"" : ""));
            for (var i = 0; i < t.childCount; i++)
            {
                // A child inactive in itself is skipped together with its whole subtree.
                if (t.GetChild(i).gameObject.activeSelf)
                    Print(t.GetChild(i), depth + 1);
            }
        }

        void ReportExceptions()
        {
            // GetBaseException unwraps to the innermost exception, so a handler's error is printed
            // by its own type and message.
            foreach (var e in Engine.Exceptions.Skip(_exceptionsSeen))
                _out.WriteLine("! " + e.GetBaseException().GetType().Name + ": " + e.GetBaseException().Message);
            _exceptionsSeen = Engine.Exceptions.Count;
        }
    }
}
