/*
 * Tests the program-frame services: ActionManager registration and options, UserMessageManager
 * handler choice, LOGFile trimming and writes made while its background worker is busy, and the
 * step-wise progress state. The nested classes are minimal implementations that make each
 * service's behaviour visible to the asserts.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using PELBEZA.ProgramFrame.DN4;
using PELBEZA.ProgramFrame.DN4.Actions;
using PELBEZA.ProgramFrame.DN4.Default.Actions;
using PELBEZA.ProgramFrame.DN4.Progress;
using PELBEZA.ProgramFrame.DN4.UserMessages;
using Xunit;

namespace Elstep4.Tests
{
    public class ProgramFrameTests
    {
        /// <summary>
        /// Returns its parameter as the result and keeps a single option value whatever the key,
        /// reporting "Filter" as its only key.
        /// </summary>
        private class EchoAction : BaseAction
        {
            public object Option;
            public EchoAction(string name) : base(name, false, false) { }
            public override ActionResult Execute(object parameter) { return new ActionResult(this, true, parameter); }
            public override void Abort() { }
            public override string[] GetOptionKeys() { return new[] { "Filter" }; }
            public override void SetOption(string Key, object Value) { this.Option = Value; }
            public override object GetOption(string Key) { return this.Option; }
        }

        /// <summary>
        /// Stores the last message after string.Format, so the test can see which handler showed it
        /// and with what arguments.
        /// </summary>
        private class InfoHandler : IInfoMessageHandler
        {
            public string Shown;
            public InfoHandler(string name) { this.MessageHandlerName = name; }
            public string MessageHandlerName { get; private set; }
            public int ShowInfo(string caption, string message, params object[] args) { this.Shown = string.Format(message, args); return DialogResultConstants.OK; }
        }

        /// <summary>
        /// Two steps with 4 and 2 units; each step counts as half of the whole progress.
        /// </summary>
        private class TwoSteps : BaseProgressState
        {
            private readonly IProgressStepState[] pSteps;
            public TwoSteps() { this.pSteps = new IProgressStepState[] { new DefaultProgressStepState(this, "Lesen", 4), new DefaultProgressStepState(this, "Schreiben", 2) }; }
            protected override IProgressStepState[] ProgressStepItems { get { return this.pSteps; } }
        }

        [Fact]
        public void ActionManager_RegistersOnceAndExecutesAndSetsOptionsByName()
        {
            ActionManager manager = new ActionManager();
            manager.Register(new EchoAction("Open"));
            // Action names are compared ignoring case, so "OPEN" is a duplicate and is refused.
            Assert.Throws<InvalidOperationException>(() => manager.Register(new EchoAction("OPEN")));

            Assert.Equal("x", manager.Execute("open", "x").Result);
            // Option keys are matched ignoring case as well; an unknown action gives false, not an
            // exception.
            Assert.True(manager.SupportOption("Open", "filter"));
            Assert.False(manager.SupportOption("Missing", "filter"));
            manager.SetOption("Open", "Filter", "*.nc");
            Assert.Equal("*.nc", manager.GetOption("Open", "Filter"));

            manager.Unregister("Open");
            // After Unregister, executing by the name throws KeyNotFoundException.
            Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => manager.Execute("Open"));
        }

        [Fact]
        public void UserMessages_NeedAHandlerAndTheFirstBecomesDefault()
        {
            UserMessageManager messages = new UserMessageManager();
            // With no handler registered, ShowInfo is refused rather than silently dropped.
            Assert.Throws<NotSupportedException>(() => messages.ShowInfo("T", "M"));

            InfoHandler first = new InfoHandler("Dialog");
            InfoHandler second = new InfoHandler("Log");
            messages.RegisterInfoMessagerHandler(first);
            messages.RegisterInfoMessagerHandler(second);
            // A handler name that differs only in case counts as a duplicate, and the default can
            // only be set to a registered name.
            Assert.Throws<ArgumentException>(() => messages.RegisterInfoMessagerHandler(new InfoHandler("dialog")));
            Assert.Throws<ArgumentException>(() => messages.DefaultInfoMessagerHandler = "Unbekannt");

            // No default was chosen, so the first registered handler shows the message.
            messages.ShowInfo("T", "eins");
            Assert.Equal("eins", first.Shown);
            messages.DefaultInfoMessagerHandler = "log";
            messages.ShowInfo("T", "zwei");
            Assert.Equal("zwei", second.Shown);
            messages.ShowInfo("T", "{0} Zeilen", 3);
            Assert.Equal("3 Zeilen", second.Shown);
        }

        [Fact]
        public void LogFile_TrimsTheOldestItemsPastMaximumLogs()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            LOGFile log = new LOGFile { Filename = path, MaximumLogs = 10 };
            // A limit of 0 is refused.
            Assert.Throws<ArgumentOutOfRangeException>(() => log.MaximumLogs = 0);
            for (int i = 0; i < 12; i++)
            {
                log.Write("Test", "Meldung " + i);
            }

            string text = string.Empty;
            for (int wait = 0; wait < 100; wait++)
            {
                Thread.Sleep(50);
                text = File.ReadAllText(path);
                // LOGFile writes on a worker, so the file is polled until the trimming has
                // happened or about five seconds have passed.
                if (Regex.Matches(text, LOGFile.LogItemPattern, RegexOptions.Singleline).Count == 9) break;
            }
            // 12 items over the limit of 10: 2 plus a tenth of the limit go, the oldest first.
            Assert.Equal(9, Regex.Matches(text, LOGFile.LogItemPattern, RegexOptions.Singleline).Count);
            // Items 0 to 2 are gone and item 3 is now the oldest; the '<' in the search text
            // matches the closing tag, so the check can only hit message 2 itself.
            Assert.DoesNotContain("Meldung 2<", text);
            Assert.Contains("<Message>Meldung 3</Message>", text);
            File.Delete(path);

            // an item written while the worker still counts the items of a long file
            File.WriteAllText(path, string.Concat(Enumerable.Repeat("<LogItem date=\"x\">\r\n\t<Message>alt</Message>\r\n</LogItem>\r\n", 50000)));
            log = new LOGFile { Filename = path, MaximumLogs = 100000 };
            log.Write("Test", "erste");
            for (int wait = 0; wait < 500 && !File.ReadAllText(path).Contains("<Message>erste</Message>"); wait++)
            {
                Thread.Sleep(10);
            }
            // Written once the first item is in the file; it must not be lost while the worker is
            // still busy with the long file.
            log.Write("Test", "zweite");
            for (int wait = 0; wait < 100 && !text.Contains("<Message>zweite</Message>"); wait++)
            {
                Thread.Sleep(50);
                text = File.ReadAllText(path);
            }
            Assert.Contains("<Message>zweite</Message>", text);
            File.Delete(path);
        }

        [Fact]
        public void Progress_SwitchesStepsAndComputesPercentages()
        {
            TwoSteps state = new TwoSteps();
            // Before any step is selected there is no current step and the whole stands at 0
            // percent.
            Assert.Null(state.ActualProgressStep);
            Assert.Equal(0f, state.ActualStatePercent);

            state.SetProgressStep("lesen");
            // Step names are matched ignoring case; 2 of 4 units is 50 percent of the step and 25
            // percent of the whole.
            state.ActualProgressStep.AddStep(2);
            Assert.Equal(50f, state.ActualProgressStep.ActualStatePercent);
            Assert.Equal(25f, state.ActualStatePercent);
            state.ActualProgressStep.AddStep(10);
            // Adding 10 units stops at the step's 4, so the step cannot go past its end.
            Assert.Equal(4f, state.ActualProgressStep.ActualStep);

            // An unknown name leaves the current step unchanged.
            state.SetProgressStep("Unbekannt");
            Assert.Equal("Lesen", state.ActualProgressStep.Name);
            // DoFinish moves on to the next step.
            state.ActualProgressStep.DoFinish();
            Assert.Equal("Schreiben", state.ActualProgressStep.Name);
            // The second of two steps at its start is half of the whole, at its end all of it.
            Assert.Equal(50f, state.ActualStatePercent);
            state.ActualProgressStep.AddStep(2);
            Assert.Equal(100f, state.ActualStatePercent);
            // Even at 100 percent, the state is finished only after the last step's DoFinish.
            Assert.False(state.IsFinish);
            state.ActualProgressStep.DoFinish();
            Assert.True(state.IsFinish);
        }
    }
}
