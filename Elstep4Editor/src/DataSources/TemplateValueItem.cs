/*
 * Holds a default value with its minimum and maximum, set only through the constructor and never
 * checked against each other.
 */
namespace Elstep_4_Editor.DataSources
{
  public class TemplateValueItem
  {
    public TemplateValueItem(double DefaultValue, double Minimum, double Maximum)
    {
      this.DefaultValue = DefaultValue;
      this.Minimum = Minimum;
      this.Maximum = Maximum;
    }

    public double DefaultValue { get; private set; }

    public double Minimum { get; private set; }

    public double Maximum { get; private set; }
  }
}
