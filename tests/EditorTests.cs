/*
 * ParameterEditorItem starts at its Standard value and keeps ParameterValue between Min and Max,
 * clamping both values that are set and the current value whenever a bound changes.
 */
using Elstep_4_Editor.DocumentContent;
using Xunit;

namespace Elstep4.Tests
{
    public class EditorTests
    {
        [Fact]
        public void ParameterEditorItem_KeepsTheValueBetweenMinAndMax()
        {
            ParameterEditorItem item = new ParameterEditorItem { Standard = 100, Min = 10, Max = 2000 };
            Assert.Equal(100, item.ParameterValue);

            item.ParameterValue = 5000;
            Assert.Equal(2000, item.ParameterValue);
            item.ParameterValue = 1;
            Assert.Equal(10, item.ParameterValue);

            // Lowering Max below 1500, or raising Min above 50, moves the stored value to the new
            // bound.
            item.ParameterValue = 1500;
            item.Max = 1000;
            Assert.Equal(1000, item.ParameterValue);
            item.ParameterValue = 50;
            item.Min = 60;
            Assert.Equal(60, item.ParameterValue);
        }
    }
}
