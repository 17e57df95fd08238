/*
 * Drives the ProcessMonitor window and its task editor against a task file in a fresh temp folder,
 * which the constructor seeds with tasks 1 and 4. Dispose restores Common.TaskFilePath and deletes
 * the folder. Because that path is static and shared, the assembly attribute turns off parallel
 * tests. Field and Call reach private controls and handlers by reflection. RunClosingDialogs keeps
 * a timer ticking during a modal call, so message boxes and the file dialog are answered and
 * closed. Each test then checks both the grid and what Common.GetTasks reads back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ProcessMonitor;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests.ProcessMonitor
{
    /// <summary>
    /// Drives the real window and task dialog (run under xvfb-run) against a TaskFile.dat of its own.
    /// </summary>
    public class FormTests : IDisposable
    {
        /// <summary>
        /// Captured before the constructor changes the path, so Dispose can restore it for other
        /// tests.
        /// </summary>
        private readonly string oldPath = Common.TaskFilePath;
        private readonly string dir = Path.Combine(Path.GetTempPath(), "pm-" + Guid.NewGuid().ToString("N"));

        public FormTests()
        {
            Directory.CreateDirectory(dir);
            Common.TaskFilePath = Path.Combine(dir, "TaskFile.dat");
            // The IDs are not contiguous on purpose: the add test expects 5, one past the highest
            // ID, not the count plus one (3). Task 4 leaves IsActive and the other fields at their
            // defaults.
            Common.SaveTask(new List<Task> {
                new Task { TaskID = 1, TaskName = "one", ProcessName = "p1", ProcessPath = "/bin/p1", Timer = 10, IsActive = 1 },
                new Task { TaskID = 4, TaskName = "four", ProcessName = "p4", ProcessPath = "/bin/p4", Timer = 5 } });
        }

        public void Dispose()
        {
            Common.TaskFilePath = oldPath;
            Directory.Delete(dir, true);
        }

        internal static T Field<T>(object o, string name, Type declaringType = null)
        {
            // declaringType must be given for fields declared on a base class, because GetField
            // with these flags does not return a base type's private fields; an unknown name
            // throws NullReferenceException.
            return (T)(declaringType ?? o.GetType()).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        internal static void Call(object o, string name, params object[] args)
        {
            // Exceptions thrown by the handler come back wrapped in TargetInvocationException.
            o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
        }

        /// <summary>
        /// Runs action, closing each dialog it opens once dialogTick has dealt with it; gives the
        /// text of the last message box shown, or null.
        /// </summary>
        private static string RunClosingDialogs(Action action, Action dialogTick = null)
        {
            string message = null;
            // A WinForms Timer ticks on the UI thread, and a modal dialog opened inside action
            // keeps pumping messages, so the tick can see and close that dialog.
            Timer timer = new Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                // Copied to a list first, because closing a form changes Application.OpenForms
                // during the loop.
                foreach (Form f in Cast(Application.OpenForms))
                {
                    if (f.GetType().Name == "MessageBoxForm")
                    {
                        // The message box is matched by type name, and its text is read from a
                        // private field.
                        message = Field<string>(f, "msgbox_text");
                        f.Close();
                    }
                    else if (dialogTick != null && f.Modal)
                    {
                        // The timer is stopped before dialogTick, so the callback runs once;
                        // message boxes shown after that point are no longer closed by this call.
                        timer.Stop();
                        dialogTick();
                    }
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                // The timer is stopped even if action throws, so it cannot act on later dialogs.
                timer.Stop();
            }
            // Only the last message box's text is returned, because each one overwrites message.
            return message;
        }

        private static List<Form> Cast(FormCollection forms)
        {
            List<Form> list = new List<Form>();
            foreach (Form f in forms)
            {
                list.Add(f);
            }
            return list;
        }

        [Fact]
        public void Window_ListsTasksOfTaskFile()
        {
            using (WindowsForm form = new WindowsForm())
            {
                DataGridView grd = Field<DataGridView>(form, "Grd");
                // Rows follow the file order: row 0 is task 1 and row 1 is task 4. Column 1 holds
                // the name and column 3 the path.
                Assert.Equal(2, grd.Rows.Count);
                Assert.Equal("four", grd.Rows[1].Cells[1].Value);
                Assert.Equal("/bin/p1", grd.Rows[0].Cells[3].Value);
                Assert.EndsWith("Default.ssk", Field<Sunisoft.IrisSkin.SkinEngine>(form, "skinEngine1").SkinFile);
            }
        }

        [Fact]
        public void TaskEdit_AddsTaskWithNextIdAfterRequiredFieldsAndBrowse()
        {
            string program = Path.Combine(dir, "prog.exe");
            // The file only has to exist so that the open dialog accepts the path.
            File.WriteAllText(program, "");
            using (WindowsForm form = new WindowsForm())
            {
                form.Show();
                Call(form, "btn_EditProcess_Click", null, EventArgs.Empty);
                // The handler opens the editor as a form owned by the window, which is how the
                // test finds it.
                TaskEdit edit = (TaskEdit)form.OwnedForms[0];
                // A new task starts with numericUpDown2 at 10, which is saved below as Timer 10.
                Assert.Equal(10m, Field<NumericUpDown>(edit, "numericUpDown2").Value);

                string message = RunClosingDialogs(() => Field<Button>(edit, "button2").PerformClick());
                Assert.Contains("不能为空", message);
                // With the required fields empty, saving only shows the message, and the file
                // still holds 2 tasks.
                Assert.Equal(2, Common.GetTasks().Count);

                Field<TextBox>(edit, "textBox1").Text = "new";
                Field<TextBox>(edit, "textBox2").Text = "prog";
                OpenFileDialog dialog = Field<OpenFileDialog>(edit, "openFileDialog1");
                RunClosingDialogs(() => Field<Button>(edit, "button1").PerformClick(), () =>
                {
                    // These controls are private fields of FileDialog, so the base type is passed.
                    // Typing the path and clicking Open hands it back to textBox3.
                    Field<ComboBox>(dialog, "fileNameComboBox", typeof(FileDialog)).Text = program;
                    Field<Button>(dialog, "openSaveButton", typeof(FileDialog)).PerformClick();
                });
                Assert.Equal(program, Field<TextBox>(edit, "textBox3").Text);
                Field<ComboBox>(edit, "comboBox2").SelectedIndex = 1;
                Field<NumericUpDown>(edit, "numericUpDown1").Value = 51200;
                Field<ComboBox>(edit, "comboBox3").SelectedIndex = 2;
                Field<ComboBox>(edit, "comboBox4").SelectedIndex = 1;
                // Read back below, these settings give ConditionsValue "51200", Conditions 1,
                // Method 2 and IsActive 1.
                Field<Button>(edit, "button2").PerformClick();

                Task added = Common.GetTasks().Find(t => t.TaskName == "new");
                Assert.Equal(5, added.TaskID);
                Assert.Equal("51200", added.ConditionsValue);
                Assert.Equal(1, added.Conditions);
                Assert.Equal(2, added.Method);
                Assert.Equal(1, added.IsActive);
                Assert.Equal(10, added.Timer);
                // A successful save disposes the editor and refreshes the grid to 3 rows.
                Assert.True(edit.IsDisposed);
                Assert.Equal(3, Field<DataGridView>(form, "Grd").Rows.Count);
            }
        }

        [Fact]
        public void EditButtonColumn_EditsThatRowsTask()
        {
            using (WindowsForm form = new WindowsForm())
            {
                form.Show();
                DataGridViewColumn column7 = Field<DataGridViewButtonColumn>(form, "Column7");
                // Row -1 is the header, and clicking it must open no editor.
                Call(form, "Grd_CellContentClick", null, new DataGridViewCellEventArgs(column7.Index, -1));
                Assert.Empty(form.OwnedForms);

                Call(form, "Grd_CellContentClick", null, new DataGridViewCellEventArgs(column7.Index, 1));
                TaskEdit edit = (TaskEdit)form.OwnedForms[0];
                Assert.Equal("four", Field<TextBox>(edit, "textBox1").Text);
                Field<TextBox>(edit, "textBox1").Text = "renamed";
                Field<Button>(edit, "button2").PerformClick();

                List<Task> tasks = Common.GetTasks();
                Assert.Equal(2, tasks.Count);
                Assert.Equal("renamed", tasks.Find(t => t.TaskID == 4).TaskName);
                // Timer keeps its seeded 5, so editing only the name leaves the other fields as
                // they were.
                Assert.Equal(5, tasks.Find(t => t.TaskID == 4).Timer);
                Assert.Equal("renamed", Field<DataGridView>(form, "Grd").Rows[1].Cells[1].Value);

                Call(form, "Grd_CellContentClick", null, new DataGridViewCellEventArgs(column7.Index, 0));
                edit = (TaskEdit)form.OwnedForms[0];
                Field<TextBox>(edit, "textBox1").Text = "unsaved";
                // button3 closes the editor without saving, so the file keeps the name "one".
                Field<Button>(edit, "button3").PerformClick();
                Assert.Equal("one", Common.GetTasks()[0].TaskName);
            }
        }

        [Fact]
        public void DeleteButton_RemovesSelectedTask()
        {
            using (WindowsForm form = new WindowsForm())
            {
                form.Show();
                DataGridView grd = Field<DataGridView>(form, "Grd");
                // Making a cell of row 1 current selects task 4 as the one to delete.
                grd.CurrentCell = grd.Rows[1].Cells[1];
                Call(form, "btn_DelProcess_Click", null, EventArgs.Empty);
                List<Task> tasks = Common.GetTasks();
                Assert.Single(tasks);
                Assert.Equal(1, tasks[0].TaskID);
                Assert.Single(grd.Rows);
            }
        }

        [Fact]
        public void ServiceButtons_ShowServiceManagerFailure()
        {
            using (WindowsForm form = new WindowsForm())
            {
                form.Show();
                // The service operations fail in this environment. Each handler reports the
                // failure in a message box, whose text is checked by its prefix.
                string install = RunClosingDialogs(() => Call(form, "btn_EditService_Click", null, EventArgs.Empty));
                Assert.StartsWith("服务启动失败：", install);
                string uninstall = RunClosingDialogs(() => Call(form, "btn_DelService_Click", null, EventArgs.Empty));
                Assert.StartsWith("unInstallServiceError", uninstall);
            }
        }

        [Fact]
        public void ExitButton_ClosesWindow()
        {
            // No using block, because the exit button is expected to dispose the form itself.
            WindowsForm form = new WindowsForm();
            form.Show();
            Field<Button>(form, "btn_Exit").PerformClick();
            Assert.True(form.IsDisposed);
        }
    }
}
