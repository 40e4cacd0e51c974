/*
 * Reads a range of rows from the connected device on a background thread and turns them into
 * editor items: NC program rows or channel rows, depending on the device's control mode. Execute
 * raises BeginExecute, builds a ReadDataFromDeviceActionResult that holds the row range and a
 * progress state, then starts the worker and returns that result at once, before any data arrives.
 * Run reads the device, parses each returned string into numbers and fills the items from the GFF
 * or KFF templates. It then calls SetFinish and raises EndExecute, both on the worker thread. The
 * isRunning flag is set by StartThread and cleared by Run, so a second read cannot start while one
 * is active.
 */
namespace Elstep_4_Editor.Actions
{
    using PELBEZA.ProgramFrame.DN4;
    using PELBEZA.ProgramFrame.DN4.Actions;
    using PELBEZA.ProgramFrame.DN4.Default.Actions;
    using PELBEZA.ProgramFrame.DN4.Progress;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using PELBEZA.ProgramFrame.DN4.Data;
    using Elstep4.Driver;
    using Elstep_4_Editor.DocumentContent;
    using Elstep_4_Editor.DataSources;

    public class ReadDataFromDeviceAction : BaseAction
    {
        private Thread thread = null;
        /// <summary>
        /// Written by StartThread on the calling thread and cleared by Run on the worker thread;
        /// volatile so each thread sees the other's write without a cached copy.
        /// </summary>
        private volatile bool isRunning = false;
        private volatile bool doNotStop = true;

        public ReadDataFromDeviceAction()
            : base("ReadDataFromDevice", true, true)
        {
        }

        public override ActionResult Execute(object parameter)
        {
            // The parameter must be an int array whose first two entries are the first and last
            // row to read. Any other type or a shorter array throws before the result is built, so
            // the error is shown as a system error and Execute returns null.
            var planRows = (int[])parameter;

            ReadDataFromDeviceActionResult thread_result = null;

            try
            {
                OnBeginExecute(new ActionEventArgs(this));

                thread_result = new ReadDataFromDeviceActionResult(this, false, null, planRows[0], planRows[1]);

                // StartThread throws a plain Exception when a read is already active, so that case
                // reaches the system-error handler below rather than the input-error one.
                StartThread(thread_result);
            }
            catch (UserException ex)
            {
                ProgramGlobals.UserMessages.ShowInputError(ex.Message);
            }
            catch (Exception ex)
            {
                ProgramGlobals.UserMessages.ShowSystemError("ReadDataFromDevice", ex, "Fehler beim Lesen der Daten vom Gerät.");
            }

            // Returned while the worker may still be running; completion is signalled by
            // EndExecute, raised after SetFinish has filled IsFinish, IsSuccess and Result.
            return thread_result;
        }

        public override void Abort()
        {
            StopThread();
        }

        private void StartThread(ReadDataFromDeviceActionResult thread_result)
        {
            // Guards against a second start while a read is still running; Run clears isRunning
            // when it ends.
            if (isRunning == true)
            {
                throw new Exception("Der Prozess zum laden der Daten wird bereits ausgeführt.");
            }

            doNotStop = true;
            isRunning = true;

            thread = new Thread(Run);
            thread.Start(thread_result);
        }

        private void StopThread()
        {
            doNotStop = false;
        }

        /// <summary>
        /// Static, so it reaches the action's instance members only through args.Source; the result
        /// object is the single value passed from the starting thread to the worker.
        /// </summary>
        private static void Run(object tread_args)
        {
            var args = (ReadDataFromDeviceActionResult)tread_args;

            bool actionSuccessful = false;
            object actionResult = null;

            try
            {
                switch (Elstep4Globals.Device.ControlMode)
                {
                    case (ElstepControlMode.NCProgram):
                        {
                            // ReadNCProgram receives the requested row range and the progress
                            // state carried by args; a null return leaves Result null, and the
                            // action still ends as successful because no exception occurred.
                            string[] values = Elstep4Globals.Device.ReadNCProgram(args.FirstRow, args.LastRow, args.ProgressState);

                            if (values != null)
                            {
                                int rowNumber = args.FirstRow;
                                List<NCProgramEditorItem> items = new List<NCProgramEditorItem>();

                                // G function 99 is the fallback for rows that carry no G function.
                                // Its template's mask and default text are fetched once here and
                                // reused for every such row; both stay empty if GFF holds no
                                // template for 99.
                                int globalGFunction = 99;
                                string globalMask = string.Empty;
                                string globalParameter = string.Empty;

                                object gFunctionItem = ProgramGlobals.DataSources["GFF"].GetItem(globalGFunction);

                                if (gFunctionItem is GFunctionTemplateItem)
                                {
                                    GFunctionTemplateItem item = (GFunctionTemplateItem)gFunctionItem;

                                    globalMask = item.Mask;
                                    globalParameter = item.DefaultText;
                                }

                                for (int i = 0; i < values.Length; i++)
                                {
                                    NCProgramEditorItem item = new NCProgramEditorItem();

                                    double[] wertf = null;
                                    // GetWertF parses the raw row text into numbers. Here index 1
                                    // is taken as the G function and indices 2 onward as its
                                    // parameters; index 0 is not used.
                                    EL4Helper.GetWertF(out wertf, values[i]);

                                    item.RowNumber = rowNumber;
                                    rowNumber++;

                                    // A row that parsed to null or to fewer than two numbers has
                                    // no G function value, so it gets the fallback template.
                                    if (wertf == null || wertf.Length < 2)
                                    {
                                        item.GFunction = globalGFunction;
                                        item.Mask = globalMask;
                                        item.Parameter = globalParameter;
                                    }
                                    else
                                    {
                                        StringBuilder sb = new StringBuilder();

                                        // Convert.ToInt32 rounds a double to the nearest integer,
                                        // with halves going to the even neighbour, so 1.0 gives 1
                                        // and 2.5 gives 2.
                                        item.GFunction = Convert.ToInt32(wertf[1]);

                                        // A G function with no template in GFF gets an empty mask,
                                        // which is then passed to CreateMaskValue unchanged.
                                        gFunctionItem = ProgramGlobals.DataSources["GFF"].GetItem(item.GFunction);

                                        if (gFunctionItem is GFunctionTemplateItem)
                                        {
                                            GFunctionTemplateItem itemTemplate = (GFunctionTemplateItem)gFunctionItem;

                                            item.Mask = itemTemplate.Mask;
                                        }
                                        else
                                        {
                                            item.Mask = string.Empty;
                                        }

                                        // Joins the parameters with single spaces in the current
                                        // culture's number format, so wertf = {0, 1, 10.5, 3}
                                        // gives the text "10.5 3" before CreateMaskValue fits it
                                        // to the mask.
                                        for (int j = 2; j < wertf.Length; j++)
                                        {
                                            if (sb.Length != 0)
                                            {
                                                sb.Append(" ");
                                            }
                                            sb.Append(wertf[j]);
                                        }

                                        item.Parameter = EL4Helper.CreateMaskValue(item.Mask, sb.ToString());
                                    }

                                    items.Add(item);
                                }

                                actionResult = items.ToArray();
                                actionSuccessful = true;
                            }
                        }
                        break;

                    case (ElstepControlMode.Channels):
                        {
                            string[] values = Elstep4Globals.Device.ReadChannels(args.FirstRow, args.LastRow, args.ProgressState);

                            if (values != null)
                            {
                                // Channel numbers are assigned from FirstRow upward, one per
                                // returned string, in the order the device returned them.
                                int rowNumber = args.FirstRow;
                                List<ChannelEditorItem> items = new List<ChannelEditorItem>();
                                // Every channel shares the mask and default text of KFF item 0;
                                // the cast throws if that item has another type, and the read then
                                // ends through the catch block.
                                ChannelTemplateItem itemTemplate = (ChannelTemplateItem)ProgramGlobals.DataSources.GetDataSourceItem("KFF", 0);

                                for (int i = 0; i < values.Length; i++)
                                {
                                    ChannelEditorItem item = new ChannelEditorItem();

                                    double[] wertf = null;
                                    EL4Helper.GetWertF(out wertf, values[i]);

                                    item.ChannelNumber = rowNumber;
                                    rowNumber++;

                                    // Values are taken from index 2 on, so a row with fewer than
                                    // three values gets the template's default text.
                                    if (wertf == null || wertf.Length < 3)
                                    {
                                        item.Mask = itemTemplate.Mask;
                                        item.ChannelData = itemTemplate.DefaultText;
                                    }
                                    else
                                    {
                                        StringBuilder sb = new StringBuilder();
                                        item.Mask = itemTemplate.Mask;

                                        for (int j = 2; j < wertf.Length; j++)
                                        {
                                            if (sb.Length != 0)
                                            {
                                                sb.Append(" ");
                                            }
                                            sb.Append(wertf[j]);
                                        }

                                        item.ChannelData = EL4Helper.CreateMaskValue(item.Mask, sb.ToString());
                                    }

                                    items.Add(item);
                                }

                                actionResult = items.ToArray();
                                actionSuccessful = true;
                            }
                        }
                        break;
                }

                // Any path that reaches this line without an exception counts as successful,
                // including a null read or a control mode matched by neither case; Result then
                // stays null.
                actionSuccessful = true;
            }
            catch (Exception ex)
            {
                actionSuccessful = false;

                // The error key sent with OnError depends on the control mode; in any other mode
                // no error event is raised, though EndExecute still follows in finally.
                switch (Elstep4Globals.Device.ControlMode)
                {
                    case (ElstepControlMode.NCProgram):
                        {
                            ((ReadDataFromDeviceAction)args.Source).OnError(new ActionErrorEventArgs(args.Source, "ErrMsg_LoadNCProgramFromDevice", ex));
                        }
                        break;

                    case (ElstepControlMode.Channels):
                        {
                            ((ReadDataFromDeviceAction)args.Source).OnError(new ActionErrorEventArgs(args.Source, "ErrMsg_LoadChannelFromDevice", ex));
                        }
                        break;
                }
            }
            finally
            {
                // This block runs on the worker thread, so EndExecute handlers run there too.
                // isRunning is cleared before EndExecute is raised, so a handler can start a new
                // read without hitting StartThread's guard.
                if(args != null && args.Source is ReadDataFromDeviceAction)
                {
                    ((ReadDataFromDeviceAction)args.Source).isRunning = false;
                    args.SetFinish(actionSuccessful, actionResult);
                    ((ReadDataFromDeviceAction)args.Source).OnEndExecute(new ActionEndEventArgs(args.Source, args));
                }
            }
        }

        /// <summary>
        /// Progress description for one read: a single step named LoadFromDevice, handed to the
        /// base class through ProgressStepItems.
        /// </summary>
        public class ProgressState : BaseProgressState
        {
            private IProgressStepState[] pProgressStepItems;

            public ProgressState()
            {
                this.pProgressStepItems = new IProgressStepState[]
                {
                    new DefaultProgressStepState(this, "LoadFromDevice", 1)
                };
            }

            protected override IProgressStepState[] ProgressStepItems
            {
                get { return this.pProgressStepItems; }
            }
        }

        public class ReadDataFromDeviceActionResult : ActionResult
        {
            public ReadDataFromDeviceActionResult(IAction Source, bool Success, object Result, int FirstRow, int LastRow)
                : base(Source, Success, Result)
            {
                this.FirstRow = FirstRow;
                this.LastRow = LastRow;
                this.ActualState = new ProgressState();
            }

            public int FirstRow { get; private set; }
            public int LastRow { get; private set; }
            /// <summary>
            /// Declared with new, so it hides the base ActualState; only code that holds the object
            /// as ReadDataFromDeviceActionResult sees this ProgressState instance.
            /// </summary>
            public new ProgressState ActualState { get; private set; }

            /// <summary>
            /// Called from Run's finally block on the worker thread; IsFinish becomes true together
            /// with the success flag and either the item array or null.
            /// </summary>
            protected internal void SetFinish(bool Success, object Result)
            {
                base.IsFinish = true;
                base.IsSuccess = Success;
                base.Result = Result;
            }
        }
    }
}
