    using PELBEZA.ProgramFrame.DN4;
    using System;

    namespace Elstep_4_Editor.DataSources
    {
        /// <summary>
        /// Built from one semicolon-separated INI value with five fields: channel;transmission
        /// type;mode;partner;NC program. Fewer fields throw IndexOutOfRangeException, and a
        /// non-numeric first field throws FormatException. Fields after the fifth are ignored.
        /// </summary>
        public class ChannelTemplateItem
        {
            public ChannelTemplateItem(string svalues)
            {
                string[] tmp = svalues.Split(';');
                // Kanal
                this.Channel = int.Parse(tmp[0]);
                // Übertragungsart
                this.TransmissionType = tmp[1];
                // Mode
                this.Mode = tmp[2];
                // Quelle/Ziel
                this.CommunicationPartner = tmp[3];
                // NC-Programm mit Nummer
                this.NCProgram = tmp[4];
            }


            /// <summary>
            /// Kanal
            /// </summary>
            public int Channel { get; private set; }

            /// <summary>
            /// TransmissionType
            /// </summary>
            public string TransmissionType { get; private set; }

            /// <summary>
            /// Mode
            /// </summary>
            public string Mode { get; private set; }

            public string CommunicationPartner { get; private set; }

            public string NCProgram { get; private set; }
        }
    }
