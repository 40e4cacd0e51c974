/*
 * One step of a BaseProgressState that counts from 0 up to MaximumStep and reports its percentage.
 * Finishing the step fills it and tells the parent to move on to the next step.
 */
using System;

namespace PELBEZA.ProgramFrame.DN4.Progress
{
    public class DefaultProgressStepState : IProgressStepState
    {
        public DefaultProgressStepState(BaseProgressState parent, String Name, float MaximumStep)
        {
            this.Parent = parent;
            this.Name = Name;
            this.MaximumStep = MaximumStep;
            this.Reset();
        }
        protected BaseProgressState Parent {get; private set;}
        public String Name {get; private set;}
             

        public float ActualStatePercent 
        { 
            // For MaximumStep 40 and ActualStep 10 this is 2.5*10 = 25.
            get{ return (100f/this.MaximumStep) * this.ActualStep; }
        }

        public float ActualStep{get ;private set ;}
        public float MaximumStep {get; private set;}
        public bool IsFinish {get;private set;}

        public void SetMaximum(float Value)
        {
            this.MaximumStep = Value;
            this.ActualStep = 0;
        }

        public void NextStep()
        {
            this.AddStep(1);
        }

        public void AddStep(float value)
        {
            this.ActualStep += value;
            // Additions beyond the maximum stop at MaximumStep; for example, 38+5 with maximum 40
            // gives 40.
            if (this.ActualStep > this.MaximumStep)
                this.ActualStep = this.MaximumStep;
        }

        public void DoFinish()
        {
            this.IsFinish = true;
            this.ActualStep = this.MaximumStep;
            // Advances the parent's index whichever step is current, so DoFinish on an earlier
            // step still moves the parent on by one.
            this.Parent.NextProgressStep();
        }

        public void Reset()
        {
            this.IsFinish = false;
            this.ActualStep = 0;
        }

    }
}
