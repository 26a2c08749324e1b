/*
 * Trigger action that sets a Button's background to the configured colour when its trigger fires;
 * non-button elements are ignored.
 */
using Xamarin.Forms;

namespace MELRATOR.Controls
{
    public class ButtonTriggerAction : TriggerAction<VisualElement>
    {
        public Color BackgroundColor { get; set; } = new Color();

        protected override void Invoke(VisualElement sender)
        {
            Button control = sender as Button;

            if (control == null) return;

            control.BackgroundColor = this.BackgroundColor;
        }
    }
}
