/*
 * Collects a PIN from four text fields declared in the markup. Each field's TextChanged handler
 * moves focus forward when that field gains text, and for fields two to four moves it back when
 * the field is emptied, so typing and deleting walk across the fields. After every change, Pin is
 * rebuilt from all four texts in order.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HydraCrossPlatform.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PinView : ContentView
    {
        /// <summary>
        /// With OneWayToSource, the view writes Pin into the bound source; the setter never updates
        /// the four fields.
        /// </summary>
        public static BindableProperty PinProperty =
            BindableProperty.Create("Pin", typeof(string), typeof(PinView), null,
                BindingMode.OneWayToSource);

        public string Pin
        {
            get { return (string)GetValue(PinProperty); }
            set { SetValue(PinProperty, value); }
        }


        public PinView()
        {
            InitializeComponent();

            // This gives Pin an empty value instead of its null default before anything is typed.
            this.Pin = string.Empty;

            this.Pin1.TextChanged += Pin1_TextChanged;
            this.Pin2.TextChanged += Pin2_TextChanged;
            this.Pin3.TextChanged += Pin3_TextChanged;
            this.Pin4.TextChanged += Pin4_TextChanged;
        }

        /// <summary>
        /// Emptying the last field sends focus back to Pin3; this field has no forward step.
        /// </summary>
        void Pin4_TextChanged(object sender, TextChangedEventArgs e)
        {
            if(this.Pin4.Text.Length < 0 ||
              String.IsNullOrEmpty(e.NewTextValue))
            {
                this.Pin3.Focus();
            }

            // String concatenation treats a null Text as empty, so "1", "2" and two empty fields
            // give Pin "12".
            this.Pin = this.Pin1.Text + this.Pin2.Text + this.Pin3.Text + this.Pin4.Text;
        }

        void Pin3_TextChanged(object sender, TextChangedEventArgs e)
        {
            // A non-empty field advances to Pin4; any other state returns focus to Pin2.
            if (this.Pin3.Text.Length > 0)
            {
                this.Pin4.Focus();
            }
            else if (String.IsNullOrEmpty(e.NewTextValue))
            {
                this.Pin2.Focus();
            }
            else
            {
                this.Pin2.Focus();
            }

            this.Pin = this.Pin1.Text + this.Pin2.Text + this.Pin3.Text + this.Pin4.Text;
        }

        void Pin2_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.Pin2.Text.Length > 0)
            {
                this.Pin3.Focus();
            }
            else if (String.IsNullOrEmpty(e.NewTextValue))
            {
                this.Pin1.Focus();
            }
            else
            {
                this.Pin1.Focus();
            }

            this.Pin = this.Pin1.Text + this.Pin2.Text + this.Pin3.Text + this.Pin4.Text;
        }

        /// <summary>
        /// The first field only moves forward; clearing it leaves focus where it is.
        /// </summary>
        void Pin1_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.Pin1.Text.Length > 0)
            {
                this.Pin2.Focus();
            }

            this.Pin = this.Pin1.Text + this.Pin2.Text + this.Pin3.Text + this.Pin4.Text;
        }
    }
}
