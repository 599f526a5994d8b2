using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ADF41510.Tests
{
    /// <summary>
    /// Shows a Main_Form and drives it as a user would; what the SDP stand-in prints is kept in Board.
    /// </summary>
    sealed class Ui : IDisposable
    {
        const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;
        public readonly Main_Form Form;
        readonly StringWriter board = new StringWriter();
        readonly TextWriter console = Console.Out;

        public Ui(bool connect = false)
        {
            Console.SetOut(board);
            Form = new Main_Form();
            Form.Show();
            Application.DoEvents();
            if (connect)
            {
                Click("ConnectDeviceButton");
            }
        }

        public string Board => board.ToString();
        public string Log => Text("EventLog");

        public T Get<T>(string name) where T : Control => (T)Form.Controls.Find(name, true).Single();
        public string Text(string name) => Get<Control>(name).Text;
        public NumericUpDown Num(string name) => Get<NumericUpDown>(name);
        public ComboBox Combo(string name) => Get<ComboBox>(name);
        public void Page(int index) => Get<TabControl>("TabControl").SelectedIndex = index;
        public void Click(string name) => Get<Button>(name).PerformClick();

        public string[] Words() => Enumerable.Range(0, 14).Select(i => Text("R" + i + "Box")).ToArray();

        public T Field<T>(string name) => (T)typeof(Main_Form).GetField(name, Hidden).GetValue(Form);

        /// <summary>Raises a control's event the way Windows Forms does, e.g. Raise("INTBox", "OnKeyUp", new KeyEventArgs(Keys.Return)).</summary>
        public void Raise(string name, string method, EventArgs e) =>
            typeof(Control).GetMethod(method, Hidden).Invoke(Get<Control>(name), new object[] { e });

        public void Key(string name, Keys key) => Raise(name, "OnKeyUp", new KeyEventArgs(key));

        public ToolStripMenuItem Menu(string name) => Items(Form.MainMenuStrip.Items).Single(i => i.Name == name);

        static IEnumerable<ToolStripMenuItem> Items(ToolStripItemCollection items) =>
            items.OfType<ToolStripMenuItem>().SelectMany(i => new[] { i }.Concat(Items(i.DropDownItems)));

        /// <summary>
        /// Runs the action and answers each dialog it opens: a file dialog with the next of the paths (null cancels it), a
        /// message box with OK. Returns the texts of the message boxes.
        /// </summary>
        public List<string> Answer(Action action, params string[] paths)
        {
            var said = new List<string>();
            var files = new Queue<string>(paths);
            WithTimer(100, timer =>
            {
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f != Form).ToList())
                {
                    var message = dialog.GetType().GetField("msgbox_text", Hidden);
                    if (message != null)
                    {
                        said.Add((string)message.GetValue(dialog));
                        dialog.Close();
                    }
                    else
                    {
                        var file = files.Dequeue();
                        if (file != null) dialog.Controls.OfType<ComboBox>().Last(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                        dialog.Controls.OfType<Button>().Single(b => file == null ? b.Text == "Cancel" : b.Text == "Save" || b.Text == "Open").PerformClick();
                    }
                }
            }, action);
            return said;
        }

        /// <summary>Runs the action; after the delay, the tick runs once inside the action's own loop.</summary>
        public void During(Action action, int delay, Action tick) =>
            WithTimer(delay, timer => { timer.Stop(); tick(); }, action);

        /// <summary>Runs the action with a timer ticking every interval, which its modal loops keep running.</summary>
        public static void WithTimer(int interval, Action<Timer> tick, Action action)
        {
            using (var timer = new Timer { Interval = interval })
            {
                timer.Tick += (s, e) => tick(timer);
                timer.Start();
                action();
            }
        }

        public void Dispose()
        {
            Form.Dispose();
            Console.SetOut(console);
        }
    }
}
