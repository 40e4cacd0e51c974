using System;

namespace PELBEZA.ProgramFrame.DN4.Progress
{
    /// <summary>
    /// Handler signature for process state notifications.
    /// </summary>
    public delegate void ProcessStateEventHandler(object sender, ProcessStateEventArgs e);

    /// <summary>
    /// Interface for Progress Form
    /// </summary>
    public interface IProgressState
    {

        /// <summary>
        /// Gibt den ProgressStep State zurück der Aktuell aktiv ist
        /// </summary>
        IProgressStepState ActualProgressStep { get; }

        /// <summary>
        /// Wert des Fortschritts in % - wird von den Progress Steps ausgewertet
        /// </summary>
        float ActualStatePercent { get; }

        /// <summary>
        /// Wert der Anzahl der aktuellen ProgressSteps
        /// </summary>
        float ActualProgressStepNumber { get; }

        /// <summary>
        /// Liefert ein Wert mit Wie viele Step bereits abgelaufen sind
        /// </summary>
        float ProgressStepMaximum { get; }

        /// <summary>
        /// Prüft ob bereits alle durchgelaufen sind
        /// </summary>
        bool IsFinish { get; }

        /// <summary>
        /// Informationstext
        /// </summary>
        string InfoMessage { get; }

        /// <summary>
        /// Definiert welcher ProgressStep als erstes verarbeited wird
        /// </summary>
        /// <param name="name">Name des ProgressStep</param>
        void SetProgressStep(string name);

        /// <summary>
        /// Prüft ob ein Step bereits unterstützt wird
        /// </summary>
        /// <param name="name">Name des ProgressStep</param>
        bool SupportProgressStep(string name);

        /// <summary>
        /// Sets the text that InfoMessage returns.
        /// </summary>
        void SetInfoMessage(string value);

        /// <summary>
        /// Sets the maximum step count of the step with the given name.
        /// </summary>
        void SetMaximumStep(string name, float Value);

    }

    /// <summary>
    /// Progress of a single named step. Values are floats, so fractional steps can be added with
    /// AddStep.
    /// </summary>
    public interface IProgressStepState
    {
        /// <summary>
        /// Name des ProgressStep
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Wert des Fortschritts in % - wird von den Progress Steps ausgewertet
        /// </summary>
        float ActualStatePercent { get; }

        /// <summary>
        /// Aktueller Step des ProgressSteps
        /// </summary>
        float ActualStep { get; }

        /// <summary>
        /// Maximale Anzahl von Schritten
        /// </summary>
        float MaximumStep { get; }

        /// <summary>
        /// Prüft ob bereits alle durchgelaufen sind
        /// </summary>
        bool IsFinish { get; }

        /// <summary>
        /// Setzt das Maximum, von wie viele Step es möglich ist (Max) auf den Wert der Übergeben wird
        /// </summary>
        /// <param name="Value"></param>
        void SetMaximum(float Value);

        /// <summary>
        /// Weiter zum nächsten Step
        /// </summary>
        void NextStep();

        /// <summary>
        /// Addiert einen Step zum Aktuellen
        /// </summary>
        void AddStep(float value);

        /// <summary>
        /// Setzt den Progress auf Fertig
        /// </summary>
        void DoFinish();

        /// <summary>
        /// Setzt den Progresss wieder auf beginn - Sollte bei Stepwechsel automatisch passieren.
        /// </summary>
        void Reset();
    }
}
