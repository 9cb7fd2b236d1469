/*
 * Code-behind for a page that drives a three-channel encoder card through the static pac8093W
 * calls. Grid_Loading fills per-channel control arrays indexed by channel number 0 to 2, and the
 * event handlers read and write through them. The shared slot field is set when a slot is picked,
 * and every later handler passes it to the card, so a slot should be chosen first. Set buttons
 * apply counter settings and trigger buttons apply compare settings, one channel each. The Read,
 * Reset and Clear buttons loop over all three channels and copy the values read back into the text
 * boxes.
 */
using pac8093WNet;
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace i9093_ReadCounts_Csharp
{
    public sealed partial class MainPage : Page
    {
        /// <summary>
        /// Each array below is filled in Grid_Loading, so index 0, 1 and 2 is the control for that
        /// channel. The arrays stay null until that handler runs.
        /// </summary>
        private ComboBox[] Mode_cmb;
        private TextBox[] Preset_txt;
        private CheckBox[] xor_ckb;
        private ComboBox[] LPF_cmb;
        private ComboBox[] Latch_Mode_cmb;
        private CheckBox[] Compare_En_ckb;
        private TextBox[] First_txt;
        private ComboBox[] Dir_cmb;
        private TextBox[] Distance_txt;
        private TextBox[] Encoder_txt;
        private TextBox[] Z_txt;
        private TextBox[] Z_Pos_txt;
        private TextBox[] NextPos_txt;
        private TextBox[] Latch_Pos_txt;
        /// <summary>
        /// Holds -1 until a slot is picked in slot_cbx. Every card call passes it unchanged.
        /// </summary>
        int slot = -1;

        public MainPage()
        {
            this.InitializeComponent();
        }

        private void Grid_Loading(FrameworkElement sender, object args)
        {
            // Array order is channel order, and every handler indexes these arrays with the
            // channel number. Reordering any entry would send one channel's settings from another
            // channel's controls.
            Mode_cmb = new ComboBox[] {C0_Mode_cmb, C1_Mode_cmb, C2_Mode_cmb};
            Preset_txt = new TextBox[] { Preset0_txt, Preset1_txt, Preset2_txt };
            xor_ckb = new CheckBox[] { C0_XOR_chk, C1_XOR_chk, C2_XOR_chk };
            LPF_cmb = new ComboBox[] { LPF0_cmb, LPF1_cmb, LPF2_cmb };
            Latch_Mode_cmb = new ComboBox[] { C0_Latch_Mode_cmb, C1_Latch_Mode_cmb, C2_Latch_Mode_cmb };
            Compare_En_ckb = new CheckBox[] { C0_Compare_En_ckb, C1_Compare_En_ckb, C2_Compare_En_ckb };
            First_txt = new TextBox[] { C0_First_txt, C1_First_txt, C2_First_txt };
            Dir_cmb = new ComboBox[] { C0_Dir_cmb, C1_Dir_cmb, C2_Dir_cmb };
            Distance_txt = new TextBox[] { C0_Distance_txt, C1_Distance_txt, C2_Distance_txt };
            Encoder_txt = new TextBox[] { C0_Encoder_txt, C1_Encoder_txt, C2_Encoder_txt };
            Z_txt = new TextBox[] { C0_Z_txt, C1_Z_txt, C2_Z_txt };
            Z_Pos_txt = new TextBox[] { C0_Z_Pos_txt, C1_Z_Pos_txt, C2_Z_Pos_txt };
            NextPos_txt = new TextBox[] { C0_NextPos_txt, C1_NextPos_txt, C2_NextPos_txt };
            Latch_Pos_txt = new TextBox[] { C0_Latch_Pos_txt, C1_Latch_Pos_txt, C2_Latch_Pos_txt };
            // X4 gives uppercase hex padded to at least four digits, so a value of 0x0102 shows as
            // "0102".
            Library_ver_txt.Text = string.Format("{0:X4}", pac8093W.LibVersion());
            Library_date_txt.Text = pac8093W.LibDate();
        }


        private void slot_cbx_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Int32 nRet = -1;
            int i;
            int nDataBuf = 0;

            // The combo index is used directly as the slot number, and it is stored before Init
            // runs. If Init fails, later handlers still use this slot.
            slot = slot_cbx.SelectedIndex;
            nRet = pac8093W.Init(slot);
            // Only a return of 0 counts as success. Any other code takes the failure branch and
            // leaves the checkboxes as they were.
            if (nRet == 0)
            {
                Firmware_ver_txt.Text = string.Format("{0:X4}", pac8093W.FirmwareVersion(slot));
                // Reads the card's current XOR setting for each channel back into the checkboxes,
                // so the Set buttons start from the card's state. A nonzero value shows as
                // checked.
                for (i = 0; i < 3; i++)
                {
                    // The result code of this call is not checked. If the read fails, nDataBuf
                    // keeps whatever the previous channel left in it.
                    pac8093W.ReadXor(slot, i, ref nDataBuf);
                    if (nDataBuf == 0)
                    {
                        xor_ckb[i].IsChecked = false;

                    }
                    else
                    {
                        xor_ckb[i].IsChecked = true;
                    }
                }
                Status_txt.Text = "Init OK!!";
            }
            else
            {
                Firmware_ver_txt.Text = "--";
                Status_txt.Text = "Init Failed!!";
            }
        }

        /// <summary>
        /// Order matters: the mode is applied, then counts and the latched index are cleared before
        /// the preset and filter are written. If the preset text is empty or not a whole number,
        /// nothing is sent to the card.
        /// </summary>
        private void Set0_btm_Click(object sender, RoutedEventArgs e)
        {
            int ch = 0;
            int preset;
            if (!Int32.TryParse(Preset_txt[ch].Text, out preset))
            {
                Status_txt.Text = "Preset Error!!";
                return;
            }
            pac8093W.SetChannelMode(slot, ch, Mode_cmb[ch].SelectedIndex);
            pac8093W.ResetEncoder(slot, ch);
            pac8093W.ClearLatchedIndex(slot, ch);
            pac8093W.SetPreset(slot, ch, preset);
            pac8093W.SetLowPassFilter(slot, ch, LPF_cmb[ch].SelectedIndex);
            // IsChecked is a nullable bool, so an indeterminate checkbox (null) fails the == true
            // test and sends 0, the same as unchecked.
            if (xor_ckb[ch].IsChecked == true)
            {
                pac8093W.SetXor(slot, ch, 1);
            }
            else
            {
                pac8093W.SetXor(slot, ch, 0);
            }
            // The latch mode is sent last, as the combo's index narrowed to a byte.
            pac8093W.SetExTrigMode(slot, ch, (byte)Latch_Mode_cmb[ch].SelectedIndex);
        }

        /// <summary>
        /// Same steps as the channel 0 handler, applied to channel 1 and its controls.
        /// </summary>
        private void Set1_btm_Click(object sender, RoutedEventArgs e)
        {
            int ch = 1;
            int preset;
            if (!Int32.TryParse(Preset_txt[ch].Text, out preset))
            {
                Status_txt.Text = "Preset Error!!";
                return;
            }
            pac8093W.SetChannelMode(slot, ch, Mode_cmb[ch].SelectedIndex);
            pac8093W.ResetEncoder(slot, ch);
            pac8093W.ClearLatchedIndex(slot, ch);
            pac8093W.SetPreset(slot, ch, preset);
            pac8093W.SetLowPassFilter(slot, ch, LPF_cmb[ch].SelectedIndex);
            if (xor_ckb[ch].IsChecked == true)
            {
                pac8093W.SetXor(slot, ch, 1);
            }
            else
            {
                pac8093W.SetXor(slot, ch, 0);
            }
            pac8093W.SetExTrigMode(slot, ch, (byte)Latch_Mode_cmb[ch].SelectedIndex);
        }

        /// <summary>
        /// Same steps as the channel 0 handler, applied to channel 2 and its controls.
        /// </summary>
        private void Set2_btm_Click(object sender, RoutedEventArgs e)
        {
            int ch = 2;
            int preset;
            if (!Int32.TryParse(Preset_txt[ch].Text, out preset))
            {
                Status_txt.Text = "Preset Error!!";
                return;
            }
            pac8093W.SetChannelMode(slot, ch, Mode_cmb[ch].SelectedIndex);
            pac8093W.ResetEncoder(slot, ch);
            pac8093W.ClearLatchedIndex(slot, ch);
            pac8093W.SetPreset(slot, ch, preset);
            pac8093W.SetLowPassFilter(slot, ch, LPF_cmb[ch].SelectedIndex);
            if (xor_ckb[ch].IsChecked == true)
            {
                pac8093W.SetXor(slot, ch, 1);
            }
            else
            {
                pac8093W.SetXor(slot, ch, 0);
            }
            pac8093W.SetExTrigMode(slot, ch, (byte)Latch_Mode_cmb[ch].SelectedIndex);
        }

        private void Edge_cmb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This setting takes only the slot and no channel, so one edge choice applies to the
            // whole card.
            pac8093W.SetExSignal(slot, (byte)Edge_cmb.SelectedIndex);
        }

        /// <summary>
        /// Compare output is switched before the positions are written. A negative, empty or
        /// non-numeric entry sends nothing to the card.
        /// </summary>
        private void C0_Trigger_Set_btn_Click(object sender, RoutedEventArgs e)
        {
            int ch = 0;
            UInt32 first, distance;
            // The || short-circuits, so distance is parsed only when first parses. Both values
            // must be unsigned whole numbers that fit in UInt32; "-5" or "" fails.
            if (!UInt32.TryParse(First_txt[ch].Text, out first) || !UInt32.TryParse(Distance_txt[ch].Text, out distance))
            {
                Status_txt.Text = "Trigger Error!!";
                return;
            }
            if (Compare_En_ckb[ch].IsChecked == true)
            {
                pac8093W.ConfigTriggerOut(slot, ch, 1);
            }
            else
            {
                pac8093W.ConfigTriggerOut(slot, ch, 0);
            }
            pac8093W.SetFirstTrigPosition(slot, ch, first);
            pac8093W.SetTrigDistance(slot, ch, Dir_cmb[ch].SelectedIndex, distance);
        }

        /// <summary>
        /// Same steps as the channel 0 trigger handler, applied to channel 1.
        /// </summary>
        private void C1_Trigger_Set_btn_Click(object sender, RoutedEventArgs e)
        {
            int ch = 1;
            UInt32 first, distance;
            if (!UInt32.TryParse(First_txt[ch].Text, out first) || !UInt32.TryParse(Distance_txt[ch].Text, out distance))
            {
                Status_txt.Text = "Trigger Error!!";
                return;
            }
            if (Compare_En_ckb[ch].IsChecked == true)
            {
                pac8093W.ConfigTriggerOut(slot, ch, 1);
            }
            else
            {
                pac8093W.ConfigTriggerOut(slot, ch, 0);
            }
            pac8093W.SetFirstTrigPosition(slot, ch, first);
            pac8093W.SetTrigDistance(slot, ch, Dir_cmb[ch].SelectedIndex, distance);
        }

        /// <summary>
        /// Same steps as the channel 0 trigger handler, applied to channel 2.
        /// </summary>
        private void C2_Trigger_Set_btn_Click(object sender, RoutedEventArgs e)
        {
            int ch = 2;
            UInt32 first, distance;
            if (!UInt32.TryParse(First_txt[ch].Text, out first) || !UInt32.TryParse(Distance_txt[ch].Text, out distance))
            {
                Status_txt.Text = "Trigger Error!!";
                return;
            }
            if (Compare_En_ckb[ch].IsChecked == true)
            {
                pac8093W.ConfigTriggerOut(slot, ch, 1);
            }
            else
            {
                pac8093W.ConfigTriggerOut(slot, ch, 0);
            }
            pac8093W.SetFirstTrigPosition(slot, ch, first);
            pac8093W.SetTrigDistance(slot, ch, Dir_cmb[ch].SelectedIndex, distance);
        }

        /// <summary>
        /// Refreshes all five readouts for each channel in turn.
        /// </summary>
        private void Read_btn_Click(object sender, RoutedEventArgs e)
        {
            int iChannel;
            int dataZ = 0;
            int dataCounts = 0;

            for (iChannel = 0; iChannel < 3; iChannel++)
            {
                // Only this read's result code is checked. On a failure the loop returns at once,
                // so earlier channels show fresh values and the failing and later channels keep
                // their old text.
                if (pac8093W.ReadEncoder(slot, iChannel, ref dataCounts) != 0)
                {
                    Status_txt.Text = "Read Failed!!";
                    return;
                }
                // dataCounts is reused for the four count reads. Each value is copied to its box
                // before the next call overwrites the buffer.
                Encoder_txt[iChannel].Text = dataCounts.ToString();

                // The index value uses its own buffer, dataZ. The other four reads share
                // dataCounts.
                pac8093W.ReadIndex(slot, iChannel, ref dataZ);
                Z_txt[iChannel].Text = dataZ.ToString();

                pac8093W.ReadIndexLatchedPosition(slot, iChannel, ref dataCounts);
                Z_Pos_txt[iChannel].Text = dataCounts.ToString();

                pac8093W.ReadExTrigLatchedPosition(slot, iChannel, ref dataCounts);
                Latch_Pos_txt[iChannel].Text = dataCounts.ToString();

                pac8093W.ReadNextPosition(slot, iChannel, ref dataCounts);
                NextPos_txt[iChannel].Text = dataCounts.ToString();

            }
        }

        /// <summary>
        /// Resets each channel, then reads back the same five values as Read_btn_Click so the boxes
        /// show the state after the reset. No result code is checked here.
        /// </summary>
        private void Reset_btn_Click(object sender, RoutedEventArgs e)
        {
            int iChannel;
            int dataZ = 0;
            int dataCounts = 0;

            // Reset and read-back run channel by channel, so channel 0 is reset and displayed
            // before channel 1 is touched.
            for (iChannel = 0; iChannel < 3; iChannel++)
            {
                pac8093W.ResetEncoder(slot, iChannel);

                pac8093W.ReadEncoder(slot, iChannel, ref dataCounts);
                Encoder_txt[iChannel].Text = dataCounts.ToString();

                pac8093W.ReadIndex(slot, iChannel, ref dataZ);
                Z_txt[iChannel].Text = dataZ.ToString();

                pac8093W.ReadIndexLatchedPosition(slot, iChannel, ref dataCounts);
                Z_Pos_txt[iChannel].Text = dataCounts.ToString();

                pac8093W.ReadExTrigLatchedPosition(slot, iChannel, ref dataCounts);
                Latch_Pos_txt[iChannel].Text = dataCounts.ToString();

                pac8093W.ReadNextPosition(slot, iChannel, ref dataCounts);
                NextPos_txt[iChannel].Text = dataCounts.ToString();
            }
        }

        /// <summary>
        /// Clears the latched index on every channel and refreshes only the index and
        /// index-position boxes. The encoder, latch and next-position boxes keep their old text.
        /// </summary>
        private void Clr_Idx_btn_Click(object sender, RoutedEventArgs e)
        {
            int iChannel;
            int dataZ = 0;
            int dataCounts = 0;

            // Clear and read-back run channel by channel, as in Reset_btn_Click.
            for (iChannel = 0; iChannel < 3; iChannel++)
            {
                pac8093W.ClearLatchedIndex(slot, iChannel);

                pac8093W.ReadIndex(slot, iChannel, ref dataZ);
                Z_txt[iChannel].Text = dataZ.ToString();

                pac8093W.ReadIndexLatchedPosition(slot, iChannel, ref dataCounts);
                Z_Pos_txt[iChannel].Text = dataCounts.ToString();
            }
        }

        /// <summary>
        /// Clears each channel's next position and refreshes only the next-position box for that
        /// channel.
        /// </summary>
        private void Reset_Next_btn_Click(object sender, RoutedEventArgs e)
        {
            int iChannel;
            int dataCounts = 0;

            // Clear and read-back run channel by channel, as in Reset_btn_Click.
            for (iChannel = 0; iChannel < 3; iChannel++)
            {
                pac8093W.ClearNextPosition(slot, iChannel);

                pac8093W.ReadNextPosition(slot, iChannel, ref dataCounts);
                NextPos_txt[iChannel].Text = dataCounts.ToString();
            }
        }

        private void Exit_btn_Click(object sender, RoutedEventArgs e)
        {
            // Ends the whole application, not just this page. The page makes no card call before
            // exiting.
            Windows.UI.Xaml.Application.Current.Exit();
        }
    }
}
