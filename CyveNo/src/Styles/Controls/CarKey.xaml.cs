/*
 * A two-popup on-screen keyboard that builds a plate number in eight single-character slots,
 * carNumber0 to carNumber7, where a single space marks an empty slot. Clicking a slot sets the
 * cursor selectCarNumber and opens carNumberKey for slot 0 or carNumberKey2 for the others. Key
 * buttons go through Button_Click to HandleCarKeyShow, which fills the slot at the cursor and
 * moves it forward. Back_Click clears slots and moves the cursor back. After each edit, the slots
 * are joined into SelectedValue. The eighth slot stays hidden until Button_Click_1 runs or an
 * eight-character number is loaded from the NotifyCarKeyShow event.
 */
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DrareTra.Event;
using CyveNo.Event;
namespace CyveNo.Styles.Controls {

    public partial class CarKey : System.Windows.Controls.UserControl {
        /// <summary>
        /// Holds the assembled plate text and defaults to an empty string. Button_Click and
        /// Back_Click rebuild it from all the slots after every edit, so a value set from outside
        /// is replaced by the next key press.
        /// </summary>
        public static readonly DependencyProperty SelectedValueProperty =
          DependencyProperty.Register("SelectedValue", typeof(string),
            typeof(CarKey), new PropertyMetadata(""));

        /// <summary>
        /// Index of the slot the next key writes to. The highest slot in use is 6 while the eighth
        /// slot is hidden and 7 once it is shown.
        /// </summary>
        private int selectCarNumber = 0;

        public CarKey() {
            InitializeComponent();
            // A single space is the empty marker. Back_Click, HandleCarKeyShow's callers and the
            // value assembly all compare against exactly " ", so this placeholder must change
            // together with those tests.
            this.carNumber0.Text = " ";
            this.carNumber1.Text = " ";
            this.carNumber2.Text = " ";
            this.carNumber3.Text = " ";
            this.carNumber4.Text = " ";
            this.carNumber5.Text = " ";
            this.carNumber6.Text = " ";
            this.carNumber7.Text = " ";
            // The handler removes itself after its first call, so each instance reacts to only one
            // notification.
            EventMgr.AddListener(EventId.NotifyCarKeyShow, HandleToCarKeyShow);
        }

        /// <summary>
        /// Copies a stored plate into the slots, but only on the instance named addCarInfoCarKey.
        /// Lengths other than 7 or 8 leave the slots unchanged, and the cursor is not moved by this
        /// copy.
        /// </summary>
        private void HandleToCarKeyShow(object obj) {
            string CarNumber = obj.ToString();
            if (!string.IsNullOrEmpty(CarNumber) && this.Name == "addCarInfoCarKey") {
                switch (CarNumber.Length) {
                    case 7:
                    this.carNumber0.Text = CarNumber[0].ToString();
                    this.carNumber1.Text = CarNumber[1].ToString();
                    this.carNumber2.Text = CarNumber[2].ToString();
                    this.carNumber3.Text = CarNumber[3].ToString();
                    this.carNumber4.Text = CarNumber[4].ToString();
                    this.carNumber5.Text = CarNumber[5].ToString();
                    this.carNumber6.Text = CarNumber[6].ToString();
                    break;
                    case 8:
                    this.carNumber0.Text = CarNumber[0].ToString();
                    this.carNumber1.Text = CarNumber[1].ToString();
                    this.carNumber2.Text = CarNumber[2].ToString();
                    this.carNumber3.Text = CarNumber[3].ToString();
                    this.carNumber4.Text = CarNumber[4].ToString();
                    this.carNumber5.Text = CarNumber[5].ToString();
                    this.carNumber6.Text = CarNumber[6].ToString();
                    this.carNumber7.Text = CarNumber[7].ToString();

                    // An eight-character plate needs the last slot, so its add button is swapped
                    // for the text slot, just as Button_Click_1 does.
                    carNumberBtn7.Visibility = Visibility.Collapsed;
                    carNumberText7.Visibility = Visibility.Visible;
                    break;
                }
            }
            // Unsubscribes whatever the name or length was, so the listener is one-shot.
            EventMgr.RemoveListener(EventId.NotifyCarKeyShow, HandleToCarKeyShow);
        }

        public string SelectedValue {
            get { return (string)GetValue(SelectedValueProperty); }
            set { SetValue(SelectedValueProperty, value); }
        }

        /// <summary>
        /// Writes the clicked button's Content into the current slot, then republishes the whole
        /// plate. Empty slots among the first seven still add a space, so a plate typed as "AB"
        /// comes out as "AB" followed by five spaces.
        /// </summary>
        private void Button_Click(object sender, System.Windows.RoutedEventArgs e) {
            Button button = sender as Button;
            HandleCarKeyShow(button.Content);
            StringBuilder plateNumber = new StringBuilder();
            plateNumber.Append(this.carNumber0.Text);
            plateNumber.Append(this.carNumber1.Text);
            plateNumber.Append(this.carNumber2.Text);
            plateNumber.Append(this.carNumber3.Text);
            plateNumber.Append(this.carNumber4.Text);
            plateNumber.Append(this.carNumber5.Text);
            plateNumber.Append(this.carNumber6.Text);
            // The eighth slot is appended only when it holds a character. For example, seven
            // filled slots with slot 7 still " " give a seven-character value.
            if (this.carNumber7.Text == " ") {
                SetValue(SelectedValueProperty, plateNumber.ToString());
            } else {
                plateNumber.Append(this.carNumber7.Text);
                SetValue(SelectedValueProperty, plateNumber.ToString());
            }
        }

        /// <summary>
        /// Deletes one character. When the cursor is on the last slot in use, the cursor stays
        /// there while that slot has content and only the slot is cleared. Once that slot is
        /// already empty, the cursor steps back and clears the previous slot instead. This mirrors
        /// HandleCarKeyShow, which leaves the cursor on the last slot after filling it.
        /// </summary>
        private void Back_Click(object sender, System.Windows.RoutedEventArgs e) {
            // Example with the eighth slot shown and the cursor at 7: the first Back clears slot
            // 7, and the second moves the cursor to 6 and clears slot 6.
            if (this.carNumberText7.Visibility == Visibility.Visible && this.selectCarNumber == 7) {
                if (this.carNumber7.Text == " ") {
                    this.selectCarNumber--;
                    this.carNumber6.Text = " ";
                } else {
                    this.carNumber7.Text = " ";
                }
            } else if (this.carNumberText7.Visibility == Visibility.Collapsed && this.selectCarNumber == 6) {
                if (this.carNumber6.Text == " ") {
                    this.selectCarNumber--;
                    this.carNumber5.Text = " ";
                } else {
                    this.carNumber6.Text = " ";
                }
            } else {
                // In every other case the cursor moves back one and the slot it lands on is
                // cleared. From a cursor of 0 it becomes -1, no case matches, and nothing is
                // cleared; the next key press then raises it to 0 without writing.
                this.selectCarNumber--;
                switch (this.selectCarNumber) {
                    // Going back to the first slot brings back the first-slot keyboard in place of
                    // the second one.
                    case 0:
                    this.carNumber0.Text = " ";
                    this.carNumberKey.IsOpen = true;
                    this.carNumberKey2.IsOpen = false;

                    this.carNumberKey2.IsOpen = false;
                    break;
                    case 1:
                    this.carNumber1.Text = " ";
                    break;
                    case 2:
                    this.carNumber2.Text = " ";
                    break;
                    case 3:
                    this.carNumber3.Text = " ";
                    break;
                    case 4:
                    this.carNumber4.Text = " ";
                    break;
                    case 5:
                    this.carNumber5.Text = " ";
                    break;
                    case 6:
                    this.carNumber6.Text = " ";
                    break;
                    case 7:
                    this.carNumber7.Text = " ";
                    break;
                }
            }
            // Lets both popups close again when the user clicks outside them.
            this.carNumberKey.StaysOpen = false;
            this.carNumberKey2.StaysOpen = false;
            // Same assembly as in Button_Click, so SelectedValue tracks deletions too.
            StringBuilder plateNumber = new StringBuilder();
            plateNumber.Append(this.carNumber0.Text);
            plateNumber.Append(this.carNumber1.Text);
            plateNumber.Append(this.carNumber2.Text);
            plateNumber.Append(this.carNumber3.Text);
            plateNumber.Append(this.carNumber4.Text);
            plateNumber.Append(this.carNumber5.Text);
            plateNumber.Append(this.carNumber6.Text);
            if (this.carNumber7.Text == " ") {
                SetValue(SelectedValueProperty, plateNumber.ToString());
            } else {
                plateNumber.Append(this.carNumber7.Text);
                SetValue(SelectedValueProperty, plateNumber.ToString());
            }
        }

        /// <summary>
        /// Puts the key text into the slot at the cursor. A cursor outside 0 to 7 writes nothing.
        /// </summary>
        private void HandleCarKeyShow(object obj) {
            string key = obj.ToString();
            switch (selectCarNumber) {
                case 0:
                this.carNumber0.Text = key;
                break;
                case 1:
                this.carNumber1.Text = key;
                break;
                case 2:
                this.carNumber2.Text = key;
                break;
                case 3:
                this.carNumber3.Text = key;
                break;
                case 4:
                this.carNumber4.Text = key;
                break;
                case 5:
                this.carNumber5.Text = key;
                break;
                case 6:
                this.carNumber6.Text = key;
                break;
                case 7:
                this.carNumber7.Text = key;
                break;
            }
            // The cursor advances except on the last slot in use, which is 7 with the eighth slot
            // shown and 6 with it hidden. Further keys there overwrite that slot. For example,
            // with the slot hidden and the cursor at 6, typing "A" sets slot 6 and leaves the
            // cursor at 6.
            if (!(this.carNumberText7.Visibility == Visibility.Visible && this.selectCarNumber == 7)) {
                if (!(this.carNumberText7.Visibility == Visibility.Collapsed && this.selectCarNumber == 6)) {
                    this.selectCarNumber += 1;
                }
            }
            // After any key, the second keyboard is shown, since every slot after the first uses
            // it. Closing before opening makes it open again even if it was already open.
            this.carNumberKey.IsOpen = false;
            this.carNumberKey2.IsOpen = false;
            this.carNumberKey2.IsOpen = true;

            this.carNumberKey.StaysOpen = false;
            this.carNumberKey2.StaysOpen = false;
        }

        /// <summary>
        /// StaysOpen keeps the popup up while the pointer moves onto it. The close-then-open toggle
        /// reopens carNumberKey even when it is already showing.
        /// </summary>
        private void carNumber0_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            this.carNumberKey.StaysOpen = true;
            this.selectCarNumber = 0;
            this.carNumberKey.IsOpen = false;
            this.carNumberKey.IsOpen = true;
            this.carNumberKey2.IsOpen = false;
        }

        /// <summary>
        /// Slots 1 to 7 share this pattern: move the cursor to the slot, close the first keyboard
        /// and reopen the second.
        /// </summary>
        private void carNumber1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            this.carNumberKey2.StaysOpen = true;
            this.selectCarNumber = 1;
            this.carNumberKey.IsOpen = false;
            this.carNumberKey2.IsOpen = false;
            this.carNumberKey2.IsOpen = true;
        }

        private void carNumber2_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            this.carNumberKey2.StaysOpen = true;
            this.selectCarNumber = 2;
            this.carNumberKey.IsOpen = false;
            this.carNumberKey2.IsOpen = false;
            this.carNumberKey2.IsOpen = true;
        }

        private void carNumber3_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            this.carNumberKey2.StaysOpen = true;
            this.selectCarNumber = 3;
            this.carNumberKey.IsOpen = false;
            this.carNumberKey2.IsOpen = false;
            this.carNumberKey2.IsOpen = true;
        }

        private void carNumber4_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            this.carNumberKey2.StaysOpen = true;
            this.selectCarNumber = 4;
            this.carNumberKey.IsOpen = false;
            this.carNumberKey2.IsOpen = false;
            this.carNumberKey2.IsOpen = true;
        }

        private void carNumber5_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            this.carNumberKey2.StaysOpen = true;
            this.selectCarNumber = 5;
            this.carNumberKey.IsOpen = false;
            this.carNumberKey2.IsOpen = false;
            this.carNumberKey2.IsOpen = true;
        }

        private void carNumber6_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            this.carNumberKey2.StaysOpen = true;
            this.selectCarNumber = 6;
            this.carNumberKey.IsOpen = false;
            this.carNumberKey2.IsOpen = false;
            this.carNumberKey2.IsOpen = true;
        }

        private void carNumber7_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            this.carNumberKey2.StaysOpen = true;
            this.selectCarNumber = 7;
            this.carNumberKey.IsOpen = false;
            this.carNumberKey2.IsOpen = false;
            this.carNumberKey2.IsOpen = true;
        }

        /// <summary>
        /// Reveals the eighth slot and puts the cursor on it. From then on, HandleCarKeyShow and
        /// Back_Click treat 7 as the last slot.
        /// </summary>
        private void Button_Click_1(object sender, System.Windows.RoutedEventArgs e) {
            this.carNumberKey2.StaysOpen = true;
            this.carNumberBtn7.Visibility = Visibility.Collapsed;
            this.carNumberText7.Visibility = Visibility.Visible;
            this.carNumberKey.IsOpen = false;
            this.carNumberKey2.IsOpen = false;
            this.carNumberKey2.IsOpen = true;
            this.selectCarNumber = 7;
        }

        /// <summary>
        /// Leaving the control releases both popups to close on an outside click.
        /// </summary>
        private void UserControl_MouseLeave(object sender, MouseEventArgs e) {
            this.carNumberKey2.StaysOpen = false;
            this.carNumberKey.StaysOpen = false;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e) {

        }

        /// <summary>
        /// Marks every key press that reaches carNumber0 as handled, so input from a physical
        /// keyboard goes no further there and slots change only through the popup keys.
        /// </summary>
        private void carNumber0_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            e.Handled = true;
        }
    }
}
