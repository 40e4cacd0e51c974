/*
 * Result of running an action: the source, a success flag, a result object and an optional
 * progress state. The three-argument constructor marks the result finished at once; the
 * four-argument one leaves it unfinished with a progress state attached, and subclasses can change
 * IsFinish, IsSuccess, ProgressState and Result later through the protected setters.
 */
using System;
using PELBEZA.ProgramFrame.DN4.Progress;

namespace PELBEZA.ProgramFrame.DN4.Actions
{
    public class ActionResult
    {
        /// <summary>
        /// Volatile, so a finish or success change made on one thread is visible to readers on
        /// another.
        /// </summary>
        private volatile bool pIsFinish;
        private volatile bool pIsSuccess;

        public ActionResult(IAction Source, Boolean Success, object Result)
        {
            this.Source = Source;
            this.pIsSuccess = Success;
            this.Result = Result;
            this.ProgressState = null;
            this.pIsFinish = true;
        }

        public ActionResult(IAction Source, Boolean Success, object Result, IProgressState ProgressState)
        {
            this.Source = Source;
            this.pIsSuccess = Success;
            this.Result = Result;
            this.ProgressState = ProgressState;
            this.pIsFinish = false;
        }

        public IAction Source { get; private set; }
        public bool IsFinish { get { return pIsFinish; } protected set { pIsFinish = value; } }
        public bool IsSuccess { get { return pIsSuccess; } protected set { pIsSuccess = value; } }
        public IProgressState ProgressState { get; protected set; }
        public object Result { get; protected set; }	
    }
}
