/*
 * Base for a multi-step progress report: a subclass supplies the array of step states and this
 * class tracks which step is current by index. Steps are found by name ignoring case, the index
 * advances through NextProgressStep, which a step's DoFinish calls, and the overall percentage
 * combines the current index with the current step's own percent. IsFinish becomes true once
 * advancing would pass the last step.
 */
using System;
namespace PELBEZA.ProgramFrame.DN4.Progress
{
    public abstract class BaseProgressState : IProgressState
    {
        protected readonly object SyncRoot = new object();
        protected abstract IProgressStepState[] ProgressStepItems { get;  }
        /// <summary>
        /// -1 means no step has started; while the index is out of range, ActualProgressStep is
        /// null.
        /// </summary>
        protected volatile int ProgressStepItems_Index = -1;

        /// <summary>
        /// Written under SyncRoot in SetInfoMessage and read without the lock; volatile makes the
        /// latest reference visible to readers.
        /// </summary>
        private volatile string pInfoMessage = string.Empty;

        public BaseProgressState()
        {
            this.IsFinish = false;
        }

        public IProgressStepState ActualProgressStep
        {
            get
            {
                if (this.ProgressStepItems == null || this.ProgressStepItems.Length == 0)
                    return null;

                if (this.ProgressStepItems_Index < 0 || this.ProgressStepItems_Index >= this.ProgressStepItems.Length)
                    return null;

                return this.ProgressStepItems[this.ProgressStepItems_Index];
            }  
        }

        /// <summary>
        /// Overall percentage from the step index plus the current step's fraction. For example,
        /// with 5 steps at index 2 with the step at 50% the value is 20*(2+0.5)=50. Before any
        /// step begins the value is 0.
        /// </summary>
        public float ActualStatePercent
        {
            get 
            {
                float ret;
                if (this.ActualProgressStep != null)
                {
                    ret= (100f / this.ProgressStepItems.Length) * (this.ActualProgressStepNumber + (this.ActualProgressStep.ActualStatePercent/100f));
                }
                else
                {
                    ret= 0f;
                }
                return ret;
                
            }
        }

        public float ActualProgressStepNumber
        {
            get 
            {
                // Returns the index unchanged: -1 before the first step and zero-based afterwards.
                return this.ProgressStepItems_Index;
            }
        }

        /// <summary>
        /// Returns -1 while no valid step is current, and otherwise the last index.
        /// </summary>
        public float ProgressStepMaximum
        {
            get 
            {
                if (this.ProgressStepItems == null || this.ProgressStepItems.Length == 0)
                    return -1;

                if (this.ProgressStepItems_Index < 0 || this.ProgressStepItems_Index >= this.ProgressStepItems.Length)
                    return -1;

                return this.ProgressStepItems.Length-1;
            }
        }

        public bool IsFinish{get;private set;}

        public string InfoMessage
        {
            get
            {
                return pInfoMessage;
            }
        }

        /// <summary>
        /// An unknown name leaves the index unchanged; a match jumps straight there, forwards or
        /// backwards, without touching IsFinish.
        /// </summary>
        public void SetProgressStep(string name)
        {
            int i = 0;
            foreach (IProgressStepState PSSItem in this.ProgressStepItems)
            {
                if (String.Compare(name, PSSItem.Name, true) == 0)
                {
                    this.ProgressStepItems_Index = i;
                    break;
                }
                else
                    i++;
            }
        }

        public void NextProgressStep()
        {
            // Advancing past the last step clamps the index there and sets IsFinish; with 3 steps,
            // index 2 stays at 2 and IsFinish becomes true. From -1 the index moves to step 0.
            this.ProgressStepItems_Index++;
            if (this.ProgressStepItems_Index >= this.ProgressStepItems.Length)
            {
                this.ProgressStepItems_Index = this.ProgressStepItems.Length-1;
                this.IsFinish = true;
            }
        }


        /// <summary>
        /// Linear, case-insensitive search that returns the first step with the name, or null.
        /// </summary>
        protected IProgressStepState GetProgressStepItem(String Name)
        {
            foreach (IProgressStepState PSSItem in this.ProgressStepItems )
            {
                if (String.Compare(Name, PSSItem.Name, true) == 0)
                    return PSSItem;
            }
            return null;
        }

        public bool SupportProgressStep(string name)
        {
            return !(this.GetProgressStepItem(name) == null);
        }

        public void SetInfoMessage(string value)
        {
            lock (SyncRoot)
            {
                pInfoMessage = value;
            }
        }

        /// <summary>
        /// Unknown names are ignored; SetMaximum also resets the step's count to zero.
        /// </summary>
        public virtual void SetMaximumStep(String name, float Value)
        {
           IProgressStepState pss = this.GetProgressStepItem(name);
           if(pss != null)
                pss.SetMaximum(Value);  
        }     
    }
}
