/*
 * A Windows UI page drives a three-channel counter module through the static pac8093W calls.
 * Picking a slot runs Init on it and, on success, loads each channel's XOR setting into the
 * checkboxes. After that, the Set, Read, Reset and Clear handlers all work on the slot held in the
 * shared slot field. Each channel's controls are grouped into parallel arrays indexed 0 to 2, so
 * array position i always stands for channel i.
 */
using System;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;

using pac8093WNet;

namespace i8093W_ReadCounts_Csharp
{
    public sealed partial class MainPage : Page
    {
        /// <summary>
        /// Each of these arrays holds three controls in channel order, filled in the constructor.
        /// The handlers index them by channel number, so the order given there must match the
        /// channel layout on the page.
        /// </summary>
        private ComboBox[] Mode_cmb;
        private TextBox[] Preset_txt;
        private CheckBox[] Xor_ckb;
        private CheckBox[] Latch_ckx;
        private Button[] Set_btn;

        private TextBox[] Value_txt;
        private TextBox[] FREQ_txt;
        private TextBox[] Z_txt;
        private TextBox[] Latch_txt;
        private TextBox[] State_txt;

        /// <summary>
        /// This is the slot that every handler passes to pac8093W. It stays 0 until a slot is
        /// picked, and picking one does not wait for Init to succeed before replacing it.
        /// </summary>
        private short slot = 0;
        public MainPage()
        {
            this.InitializeComponent();
            Mode_cmb = new ComboBox[] {
                M0_cbx, M1_cbx, M2_cbx
            };

            Preset_txt = new TextBox[] {
                P0_txt,P1_txt,P2_txt 
            };

            Xor_ckb = new CheckBox[] {
                X0_ckx,X1_ckx,X2_ckx 
            };

            Latch_ckx = new CheckBox[] {
                L0_ckx,L1_ckx,L2_ckx 
            };

            Set_btn = new Button[] {
                S0_btn,S1_btn,S2_btn
            };

            Value_txt = new TextBox[] {
                V0_txt,V1_txt,V2_txt 
            };

            FREQ_txt = new TextBox[] {
                F0_txt,F1_txt,F2_txt 
            };

            Z_txt = new TextBox[] {
                Z0_txt,Z1_txt,Z2_txt 
            };

            Latch_txt = new TextBox[] {
                L0_txt,L1_txt,L2_txt 
            };

            State_txt = new TextBox[] {
                S0_txt,S1_txt,S2_txt 
            };
            // The version is formatted as four uppercase hex digits, so 0x1A shows as "001A".
            Library_ver_txt.Text = $"{pac8093W.LibVersion():X4}";
            Library_date_txt.Text = pac8093W.LibDate();
        }

        private void slot_cbx_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int rtc= -1;
	        int state=0;
            // The combo box index is used directly as the slot number, so the item order in
            // slot_cbx must match slot numbering.
            slot = (short)slot_cbx.SelectedIndex;
	        rtc = pac8093W.Init(slot);
	        if(rtc == 0)
	        {
                        Firmware_ver_txt.Text=$"{pac8093W.FirmwareVersion(slot):X4}";
                        for (int i = 0; i < 3; i++)
                        {
                            // Any nonzero state counts as XOR on. The return code of ReadXor is
                            // not checked, so state keeps the previous channel's value if a read
                            // leaves it untouched.
                            pac8093W.ReadXor(slot, i, ref state);

                            if (state == 0)
                            {
                                Xor_ckb[i].IsChecked = false;
                            }
                            else
                            {
                                Xor_ckb[i].IsChecked = true;
                            }
                        }
                        Status_txt.Text="Init OK!!";
                }
	        else
	        	{
                        // On failure the XOR checkboxes keep whatever they showed before.
                        Firmware_ver_txt.Text="--";
		        Status_txt.Text="Init Failed!!";
                }            
        }

        private void Set_btn_Click(object sender, RoutedEventArgs e)
        {
            short i=0;
	        short channel=0;
	        Button bt=sender as Button;
            for(i=0;i<3;i++)
            {
		        // The channel is found by comparing button names with the three entries of
		        // Set_btn. If none matches, channel stays 0.
		        if(Set_btn[i].Name == bt.Name)
		    {	
		        channel=i;
		        break;
		    }
            }
            // The preset is parsed before anything is sent, so empty or non-numeric text leaves the
            // channel as it was.
            int preset;
            if (!Int32.TryParse(Preset_txt[channel].Text, out preset))
            {
                Status_txt.Text = "Preset Error!!";
                return;
            }
            // The mode is applied first. The count is then reset and the latched index cleared
            // before the preset and flags are written, so the channel restarts from its new
            // settings.
            pac8093W.SetChannelMode(slot, channel, Mode_cmb[channel].SelectedIndex);

                pac8093W.ResetEncoder(slot, channel);
                pac8093W.ClearLatchedIndex(slot, channel);
                pac8093W.SetPreset(slot, channel, preset);

                // The checkbox states are sent as 1 or 0.
                if (Xor_ckb[channel].IsChecked.Value)
                {
                    pac8093W.SetXor(slot, channel, 1);
                }
                else
                {
                    pac8093W.SetXor(slot, channel, 0);
                }
                if (Latch_ckx[channel].IsChecked.Value)
                {
                    pac8093W.SetIndexLatchStatus(slot, channel, 1);
                }
                else
                {
                    pac8093W.SetIndexLatchStatus(slot, channel, 0);
                }


        }

        private void Read_btn_Click(object sender, RoutedEventArgs e)
        {
            int index = 0;
            int state = 0;
            int latchval = 0;

            int encoder = 0;
            float freq = 0;

            for (short i = 0; i < 3; i++)
            {
                      // Only this call's result is checked. A failure on channel 1, for example,
                      // leaves channel 0's new values on screen while channels 1 and 2 keep their
                      // old text.
                      if (pac8093W.ReadEncoder(slot, i, ref encoder) != 0)
                      {
                          Status_txt.Text = "Read Failed!!";
                          return;
                      }
                      Value_txt[i].Text=encoder.ToString();

                      // The frequency is shown with float ToString, so its format follows the
                      // current culture.
                      pac8093W.ReadFreq(slot, i, ref freq);
                      FREQ_txt[i].Text = freq.ToString();

                      pac8093W.ReadIndex(slot, i, ref index);
                      Z_txt[i].Text = index.ToString();

                      // Status and latched value come back together from one call.
                      pac8093W.GetIndexLatchStatus(slot, i, ref state, ref latchval);
                      State_txt[i].Text = state.ToString();
                      Latch_txt[i].Text = latchval.ToString();
            }
        }

        private void Reset_btn_Click(object sender, RoutedEventArgs e)
        {
            short channel = 0;
            for (channel = 0; channel < 3; channel++)
            {
                // This resets all three channels on the current slot, and the return codes are not
                // checked.
                pac8093W.ResetEncoder(slot, channel);
            }
        }

        private void Clear_btn_Click(object sender, RoutedEventArgs e)
        {
            short channel = 0;
            for (channel = 0; channel < 3; channel++)
            {
                // Latched index values are cleared on all three channels, and the Set and Read
                // displays are left unchanged.
                pac8093W.ClearLatchedIndex(slot, channel);
            }
        }

        private void Exit_btn_Click(object sender, RoutedEventArgs e)
        {
            // Exit ends the application without any call to the module.
            Application.Current.Exit();
        }
    }
}
