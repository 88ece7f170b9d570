// The Player's host loop: builds the boot scene, plays frames and carries out the Player's commands.
// Tests drive the game through the same class.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Server;
using UnityEngine;

namespace Player
{
    public class Host
    {
        static GameServer server;

        public static GameServer Server
        {
            get { return server; }
        }

        public Host(string persistentDataPath = null)
        {
            Shutdown();
            EngineLoop.Reset();
            if (persistentDataPath != null)
            {
                // Unity's Application.persistentDataPath can only be read, but here it is
                // assigned, so the folder passed in takes the place of Unity's per-user data
                // folder.
                Application.persistentDataPath = persistentDataPath;
            }
        }

        public void Boot()
        {
            new GameObject("Preloader").AddComponent<Preloader>();
        }

        public void StartServer(string dataFolder = null)
        {
            if (dataFolder == null)
            {
                dataFolder = FindServerData(Directory.GetCurrentDirectory()) ?? FindServerData(AppContext.BaseDirectory);
            }
            server = new GameServer(dataFolder, new Uri(SettingReader.Instance.GetServerUrl()).Port);
            server.Seconds = () => Time.time;
            server.Start();
        }

        static string FindServerData(string dir)
        {
            for (DirectoryInfo d = new DirectoryInfo(dir); d != null; d = d.Parent)
            {
                string candidate = Path.Combine(d.FullName, "stubs", "Server", "data");
                if (Directory.Exists(candidate))
                {
                    return candidate;
                }
            }
            return null;
        }

        public void Shutdown()
        {
            if (server != null)
            {
                server.Stop();
                server = null;
            }
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                EngineLoop.Step();
            }
        }

        public void Wait(float seconds)
        {
            float end = Time.time + seconds;
            while (Time.time < end - 1e-5f)
            {
                EngineLoop.Step();
            }
        }

        public string Run(string line)
        {
            try
            {
                return Command(line);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return "failed: " + line + ": " + e.Message + "\n";
            }
        }

        string Command(string line)
        {
            string[] words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            string arg = words.Length > 1 ? line.Substring(line.IndexOf(' ') + 1).Trim() : null;
            switch (words[0])
            {
                case "frames":
                    Frames(int.Parse(arg, CultureInfo.InvariantCulture));
                    return "played " + arg + " frames, time " + Time.time.ToString("0.###", CultureInfo.InvariantCulture) + " s\n";
                case "wait":
                    Wait(float.Parse(arg, CultureInfo.InvariantCulture));
                    return "time " + Time.time.ToString("0.###", CultureInfo.InvariantCulture) + " s\n";
                case "dump":
                    return Dump(arg);
                case "click":
                    return Click(arg);
                case "input":
                    return TypeInto(words.Length > 1 ? words[1] : null, words.Length > 2 ? words[2] : "");
                case "open":
                    return words.Length > 1 ? Open(words[1], words.Length > 2 ? words[2] : "Popup") : "open needs a prefab\n";
                case "fingerup":
                    return FingerUp();
                case "link":
                    LinkerHub.Instance.Distribute(arg);
                    Frames(1);
                    return "linked " + arg + "\n";
                default:
                    return "unknown command: " + words[0] + "\n";
            }
        }

        // A tap: the target gets OnClick as from UICamera, then the frame it fell in is played out.
        public string Click(string path)
        {
            GameObject go = Find(path);
            if (go == null)
            {
                return "not found: " + path + "\n";
            }
            string clicked = PathOf(go.transform);
            // A real NGUI tap goes through UICamera, which sends OnPress(true), OnPress(false) and
            // then OnClick to the collider under the touch; here only OnClick is sent, straight to
            // the object found by path, with no collider or raycast check.
            UICamera.Notify(go, "OnClick", null);
            Frames(1);
            return "clicked " + clicked + "\n";
        }

        // A finger leaving the screen, as FingerGestures reports it.
        public string FingerUp()
        {
            foreach (FingerUpDetector detector in ActiveObjects().Select(t => t.GetComponent<FingerUpDetector>()).Where(d => d != null).ToList())
            {
                detector.FireFingerUp();
            }
            Frames(1);
            return "finger up\n";
        }

        public string TypeInto(string path, string text)
        {
            GameObject go = Find(path);
            UIInput input = go == null ? null : go.GetComponent<UIInput>();
            if (input == null)
            {
                return "no input at: " + path + "\n";
            }
            string typed = PathOf(go.transform);
            input.value = text;
            input.Submit();
            Frames(1);
            return "typed into " + typed + "\n";
        }

        public string Open(string prefab, string kind)
        {
            if (kind == "Dlg")
            {
                UI.UIManager.inst.OpenDlg(prefab, null, true, true, true);
            }
            else
            {
                UI.UIManager.inst.OpenPopup(prefab, null);
            }
            Frames(1);
            return "dialogs " + UI.UIManager.inst.dialogStackCount + ", popups " + UI.UIManager.inst.popupStackCount + "\n";
        }

        public static string PathOf(Transform t)
        {
            return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        }

        public static IEnumerable<Transform> ActiveObjects()
        {
            return EngineLoop.Roots().Where(r => r.activeSelf).SelectMany(r => Walk(r.transform));
        }

        static IEnumerable<Transform> Walk(Transform t)
        {
            yield return t;
            for (int i = 0; i < t.childCount; i++)
            {
                Transform child = t.GetChild(i);
                if (child.gameObject.activeSelf)
                {
                    foreach (Transform d in Walk(child))
                    {
                        yield return d;
                    }
                }
            }
        }

        public static GameObject Find(string path)
        {
            Transform found = ActiveObjects().FirstOrDefault(t =>
            {
                string full = PathOf(t);
                return full == path || full.EndsWith("/" + path, StringComparison.Ordinal);
            });
            return found == null ? null : found.gameObject;
        }

        public string Dump(string path = null)
        {
            StringBuilder sb = new StringBuilder();
            IEnumerable<Transform> tops;
            if (path == null)
            {
                tops = EngineLoop.Roots().Where(r => r.activeSelf).Select(r => r.transform);
            }
            else
            {
                GameObject go = Find(path);
                if (go == null)
                {
                    return "not found: " + path + "\n";
                }
                tops = new[] { go.transform };
            }
            foreach (Transform top in tops)
            {
                DumpTree(top, 0, sb);
            }
            return sb.ToString();
        }

        static void DumpTree(Transform t, int depth, StringBuilder sb)
        {
            sb.Append(new string(' ', depth * 2)).Append(t.name);
            string shown = Describe(t.gameObject);
            if (shown.Length > 0)
            {
                sb.Append("  ").Append(shown);
            }
            sb.Append('\n');
            for (int i = 0; i < t.childCount; i++)
            {
                Transform child = t.GetChild(i);
                if (child.gameObject.activeSelf)
                {
                    DumpTree(child, depth + 1, sb);
                }
            }
        }

        static string Describe(GameObject go)
        {
            List<string> parts = new List<string>();
            SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
            if (sprite != null && sprite.sprite != null)
            {
                parts.Add("sprite=" + sprite.sprite.name);
            }
            UILabel label = go.GetComponent<UILabel>();
            if (label != null && !string.IsNullOrEmpty(label.text))
            {
                parts.Add("text=\"" + label.text.Replace("\n", "\\n") + "\"");
            }
            UISprite uiSprite = go.GetComponent<UISprite>();
            if (uiSprite != null && !string.IsNullOrEmpty(uiSprite.spriteName))
            {
                parts.Add("sprite=" + uiSprite.spriteName);
            }
            UITexture texture = go.GetComponent<UITexture>();
            if (texture != null && texture.mainTexture != null)
            {
                parts.Add("texture=" + texture.mainTexture.name);
            }
            UIProgressBar bar = go.GetComponent<UIProgressBar>();
            if (bar != null)
            {
                parts.Add("value=" + bar.value.ToString("0.###", CultureInfo.InvariantCulture));
            }
            UIToggle toggle = go.GetComponent<UIToggle>();
            if (toggle != null)
            {
                parts.Add(toggle.value ? "on" : "off");
            }
            UIWidget widget = go.GetComponent<UIWidget>();
            if (widget != null && widget.alpha < 1f)
            {
                parts.Add("alpha=" + widget.alpha.ToString("0.##", CultureInfo.InvariantCulture));
            }
            string gui = EngineLoop.GuiShown(go);
            if (gui != null)
            {
                parts.Add("gui=\"" + gui + "\"");
            }
            UIButton button = go.GetComponent<UIButton>();
            if (button != null && !button.isEnabled)
            {
                parts.Add("disabled");
            }
            return string.Join(" ", parts);
        }
    }
}
