// examples/Play: the host's part of the game. It loads the Story scene, builds each scene that the scripts load
// (Scenes.cs), and hands typed commands to the scene's handlers as the Input System would, one a line:
//   left, right, stop, jump, release, grab, ungrab, pause, debug  (the player)
//   skip (the story), up, down, select (the menu; while paused, the pause menu's Quit), volume N, inverse (the settings)
//   gamepad, keyboard (the control scheme), wait N (simulated seconds), quit
// After each command it runs a frame and prints a status line. Saves go to the folder given, else ./save.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static UnityEngine.InputSystem.InputAction;
using Object = UnityEngine.Object;

Application.persistentDataPath = Directory.CreateDirectory(args.Length > 0 ? args[0] : "save").FullName;
SceneManager.sceneLoaded += (scene, mode) => Scenes.Build(scene.name);
SceneManager.LoadScene("Story");
Host.Frame();
Console.WriteLine(Status());
string line;
while (!Application.isQuit && (line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    Command(words[0], words.Length > 1 && float.TryParse(words[1], out var n) ? n : 0);
    if (!Application.isQuit) Host.Frame();
    Console.WriteLine(Status());
}

static void Command(string command, float n)
{
    var launcher = Object.FindObjectOfType<Launcher>();
    var selector = Object.FindObjectOfType<ButtonSelector>();
    var story = Object.FindObjectOfType<StoryDialogueManager>();
    switch (command)
    {
        case "left": launcher?.OnMovement(new CallbackContext(true, new Vector2(-1, 0))); break;
        case "right": launcher?.OnMovement(new CallbackContext(true, new Vector2(1, 0))); break;
        case "stop": launcher?.OnMovement(new CallbackContext(false, Vector2.zero)); break;
        case "jump": launcher?.OnJump(new CallbackContext(true, 1f)); break;
        case "release": launcher?.OnJump(new CallbackContext(false, 0f)); break;
        case "grab": Tap(launcher ? launcher.OnGrab : null); break;
        case "ungrab": Tap(launcher ? launcher.OnUngrab : null); break;
        case "pause": Tap(launcher ? launcher.OnPause : null); break;
        case "debug": Tap(launcher ? launcher.OnDebug : null); break;
        case "skip": Tap(story ? story.OnSkip : null); break;
        case "up": selector?.OnControl(new CallbackContext(true, new Vector2(0, 1))); break;
        case "down": selector?.OnControl(new CallbackContext(true, new Vector2(0, -1))); break;
        case "select":
            if (Time.timeScale == 0) Object.FindObjectOfType<QuitButton>()?.GetComponent<Button>().onClick.Invoke();
            else Tap(selector ? selector.OnSelect : null);
            break;
        case "gamepad":
        case "keyboard":
            Gamepad.current = command == "gamepad" ? new Gamepad() : null;
            foreach (var input in Object.FindObjectsOfType<PlayerInput>()) input.SwitchCurrentControlScheme(command == "gamepad" ? "Gamepad" : "Keyboard");
            story?.OnControlsChanged();
            break;
        case "volume":
            var volume = Object.FindObjectOfType<SetVolume>();
            if (!volume) break;
            var slider = volume.GetComponent<Slider>();
            slider.value = n;
            volume.SetLevel(slider.value);
            break;
        case "inverse":
            var inverse = Object.FindObjectOfType<InverseToggle>();
            if (!inverse) break;
            var toggle = inverse.GetComponent<Toggle>();
            toggle.isOn = !toggle.isOn;
            inverse.setInverse();
            break;
        case "wait": Host.Run(n); break;
        case "quit": Application.Quit(); break;
        default: Console.WriteLine("unknown command: " + command); break;
    }
}

//A press and its release.
static void Tap(Action<CallbackContext> handler)
{
    handler?.Invoke(new CallbackContext(true, 1f));
    handler?.Invoke(new CallbackContext(false, 0f));
}

static string Status()
{
    string s = "[" + SceneManager.GetActiveScene().name + "]" + (Time.timeScale == 0 ? " paused" : "") + (Application.isQuit ? " quit" : "");
    var launcher = Object.FindObjectOfType<Launcher>();
    var status = Object.FindObjectOfType<GameStatus>();
    var selector = Object.FindObjectOfType<ButtonSelector>();
    var fps = Object.FindObjectOfType<FPSDisplay>();
    var story = Object.FindObjectOfType<StoryDialogueManager>();
    if (story) s += " " + story.DisplayText.text;
    if (launcher)
        s += " position " + (Vector2)launcher.transform.position + " velocity " + launcher.GetComponent<Rigidbody2D>().velocity + " grabbing " + launcher.grabbing
            + " latching " + launcher.latching + " launching " + launcher.launching;
    if (launcher && status) s += " | jumps " + status.jumps + " falls " + status.falls + " time played " + status.timePlayed;
    if (fps) s += " | debug: fps " + fps.GetComponent<TMPro.TextMeshProUGUI>().text;
    if (selector)
        s += " selected " + Scenes.menu[selector.selectedButton].name + " | continue " + (Scenes.menu[3].interactable ? "usable" : "not usable")
            + " | volume " + PlayerPrefs.GetFloat("volume") + " inverse " + PlayerPrefs.GetInt("Inverse");
    var ending = Object.FindObjectsOfType<SpriteRenderer>().FirstOrDefault(r => r.name.EndsWith(" ending") && r.enabled);
    if (ending) s += " | " + ending.name;
    return s;
}
