/*
 * Holds one parameter row for data binding: number, code, display format, comment, standard value,
 * limits and current value, with each setter raising PropertyChanged. The current value is stored
 * as NaN while unset, and the getter then falls back to Standard. Setting the value, Min or Max
 * clamps a stored value into the Min to Max range, so the order of these assignments matters.
 */
using System.ComponentModel;

using PELBEZA.ProgramFrame.DN4;

namespace Elstep_4_Editor.DocumentContent
{
    /// <summary>
    /// 
    /// </summary>
    public class ParameterEditorItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Parameter Nummer
        /// </summary>
        private int pParameterNumber;

        /// <summary>
        /// Nennwert
        /// </summary>
        private double pParameterValue;

        /// <summary>
        /// Bemerkung/Kommentar
        /// </summary>
        private string pComment;

        /// <summary>
        /// Code des Parameters
        /// </summary>
        private string pCode;

        /// <summary>
        /// Anzeigeformat z.b. "0.00"
        /// </summary>
        private string pFormat;

        /// <summary>
        /// 标准值
        /// </summary>
        private double pStandard;

        /// <summary>
        /// Minimum
        /// </summary>
        private double pMin;

        /// <summary>
        /// Maximum
        /// </summary>
        private double pMax;

        #region "Kontruktor"

        /// <summary>
        /// 
        /// </summary>
        public ParameterEditorItem()
        {
            this.ParameterNumber = 0;
            // NaN marks "no value set", so ParameterValue reads as Standard. The clamp skips NaN,
            // so the value stays NaN even though Min and Max still hold their default of 0.
            this.ParameterValue = double.NaN;
            this.Comment = string.Empty;
        }

        #endregion "Kontruktor"

        #region " Eigenschaften "

        /// <summary>
        /// 序号
        /// </summary>
        public int ParameterNumber
        {
            get {return this.pParameterNumber;}
            set
            {
                this.pParameterNumber = value;
                OnPropertyChanged("ParameterNumber");
            }
        }

        /// <summary>
        /// 值
        /// </summary>
        public double ParameterValue
        {
            get
            {
                // Standard is returned without clamping, so it may lie outside Min and Max.
                if (double.IsNaN(pParameterValue))
                   return pStandard;
                
                return this.pParameterValue;
            }
            set
            {
                this.pParameterValue = value;

                // Clamping uses the current pMin and pMax, which both default to 0. Setting the
                // value to 5 before the limits stores 0, and raising Max to 10 afterwards does not
                // bring the 5 back.
                UpdateParameterValue();
                OnPropertyChanged("ParameterValue");
            }
        }

        /// <summary>
        /// 注释
        /// </summary>
        public string Comment
        {
            get { return this.pComment; }
            set
            {
                this.pComment = value;
                OnPropertyChanged("Comment");
            }
        }

        /// <summary>
        /// 代码
        /// </summary>
        public string Code
        {
            get { return this.pCode; }
            set
            {
                this.pCode = value;
                OnPropertyChanged("Code");
            }
        }

        /// <summary>
        /// 格式
        /// </summary>
        public string Format
        {
            get { return this.pFormat; }
            set
            {
                this.pFormat = value;
                OnPropertyChanged("Format");
            }
        }

        /// <summary>
        /// 标准值
        /// </summary>
        public double Standard
        {
            get { return this.pStandard; }
            set
            {
                this.pStandard = value;
                OnPropertyChanged("Standard");
                // ParameterValue may be reading Standard, so its bindings are told to refresh as
                // well.
                OnPropertyChanged("ParameterValue");
            }
        }

        /// <summary>
        /// 最小值
        /// </summary>
        public double Min
        {
            get { return this.pMin; }
            set
            {
                this.pMin = value;
                // A new limit clamps the stored value at once; for example, a value of 8 becomes
                // 10 when Min is set to 10.
                UpdateParameterValue();
                OnPropertyChanged("Min");
            }
        }

        /// <summary>
        /// 最大值
        /// </summary>
        public double Max
        {
            get { return this.pMax; }
            set 
            {
                this.pMax = value;
                UpdateParameterValue();
                OnPropertyChanged("Max"); 
            }
        }

        #endregion " Eigenschaften "

        #region " Ereignisse "

        /// <summary>
        /// 属性改变事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 
        /// </summary>
        /// <param name="name"></param>
        private void OnPropertyChanged(string name)
        {
            // Raised only when a handler is subscribed; with none, the change is simply not
            // reported.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion " Ereignisse "

        #region " Private "
        /// <summary>
        /// 
        /// </summary>
        private void UpdateParameterValue()
        {
            if (!double.IsNaN(this.pParameterValue))
            {
                // Min is applied before Max, so if Min is 10 and Max is 5, every value ends at 5.
                // With Min 0 and Max 10, -3 becomes 0 and 12 becomes 10.
                if (this.pParameterValue < this.pMin)
                    this.pParameterValue = this.pMin;

                // A value above Max is lowered to Max.
                if (this.pParameterValue > this.pMax)
                    this.pParameterValue = this.pMax;
            }
        }
        #endregion
    }
}
