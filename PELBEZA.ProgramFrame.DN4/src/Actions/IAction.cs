using System;

namespace PELBEZA.ProgramFrame.DN4.Actions
{
    /// <summary>
    /// Signatures for the lifecycle events of IAction.
    /// </summary>
    public delegate void ActionEventHandler(object sender, ActionEventArgs e);

    public delegate void ActionEndEventHandler(object sender, ActionEndEventArgs e);

    public delegate void ActionErrorEventHandler(object sender, ActionErrorEventArgs e);

    /// <summary>
    /// Definiert das Interface für ein Command Ausführungsobjekt
    /// </summary>
    public interface IAction
    {

        /// <summary>
        /// Name der Action
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Wird dann wahr, wenn die Action in einem eigenen Thread läuft
        /// </summary>
        bool IsThreaded { get; }

        /// <summary>
        /// wird dann wahr, wenn die Methode Aabort unterstützt wird
        /// </summary>

        bool IsAbortSupported { get; }

        /// <summary>
        /// Event wird ausgelöst bevor die Action gestartet wird (wird im eigenen Thread abgearbeitet wenn IsThreaded nicht false liefert)
        /// </summary>
        event ActionEventHandler BeginExecute;

        /// <summary>
        /// Event wird ausgelöst wenn die Action beendet wird (wird im eigenen Thread abgearbeitet wenn IsThreaded nicht false liefert)
        /// </summary>
        event ActionEndEventHandler EndExecute;

        /// <summary>
        /// Event wird ausgelöst wenn eine Exception aufgetreten ist. Durch das Event kann entschieden werden ob der Befehl die
        /// Exception trotzdem durchlässt oder ob eine Behandlung hier möglich ist
        /// </summary>
        event ActionErrorEventHandler Error;

        /// <summary>
        /// Führt die Aktion aus
        /// </summary>
        /// <returns></returns>
        ActionResult Execute();

        /// <summary>
        /// Führt die Aktion mit Übergabeparameter aus
        /// </summary>
        /// <param name="parameter">Übergabeparameter für die Action</param>
        /// <returns></returns>
        ActionResult Execute(object parameter);

        /// <summary>
        /// Kann später genutzt werden um die Befehlsausführung im eigenen Thread zu beenden
        /// </summary>
        void Abort();

        /// <summary>
        /// Gibt die verfügbaren Optionen als Array sringInfo        
        /// </summary>
        /// <returns></returns>
        string[] GetOptionKeys();

        /// <summary>
        /// Wird diese Methode aufgerufen wird ein boolscher Wert zurückgegeben, ob die
        /// Aktion die Optionen unterstützt oder nicht.
        /// Die Angabe eines nicht existienden Keys ist nicht zulässig und führt zu einer Exception
        /// Folgender Befehl kann hierbei genutz werden  CommandKeys.ConditionsAlwaysTrue
        /// </summary>
        /// <param name="Key">einer der Keys der nicht interpretiert wird aber von anderen als
        ///             Parameter zum Weitergeben genutz wird.</param>
        /// <returns>Gibt einen booleschen wert zurück um aufzuzeigen das das Attribut abgefragt und korrekt verwendet #9712
        /// wird SupportOption is für jeden Key auf TRUE gesetzt ist es jedoch egal ob der wert entsprechend gesetzt ist oder nicht
        /// erhält man jedoch FALSE so muss man den Wert entsprechend als Kommandoparameter beim ausführen mit angeben</returns>
        bool SupportOption(string Key);

        /// <summary>
        /// Kommt der Befehl in eine Where Bedingung, dann kann man hier den Key und den Value abfragen 
        /// und muss nur True oder False zurückliefern.
        /// Folgender Befehl kann hierbei genutz werden CommandKeys.ConditionsAlwaysTrue
        /// Für den Key sollte von den Befehlsklassen für IDE und RUN zentrale Const string Werte benutzt
        /// werden. Diese sind mit Commands.Key* zu finden. Wird auf ein Befehl gebunden der nicht selbst
        /// zugeordnet wird (also Compiler Hook) dann funktioniert auch die Where bedingung nicht. In diesem
        /// Fall sollte die Option unterstützt werden (SupportOption True liefern) und dann aber alle Werte zulässig sein
        /// </summary>
        /// <param name="Key">Der Key des Attributes des Parent Command</param>
        /// <param name="Value">Der gesetzte Wert im Parent der für den Key ausgewertet wird</param>
        void SetOption(string Key, object Value);

        /// <summary>
        /// Wird diese Methode aufgerufen so muss, wenn die Option unterstützt wird, die angeforderte Option zurückgeliefert werden
        /// </summary>
        /// <param name="Key">der Schlüssel der Option</param>
        /// <returns>Liefert den zugewiesenen Wert zu diesem Schlüssel</returns>
        object GetOption(string Key);
    }
}
