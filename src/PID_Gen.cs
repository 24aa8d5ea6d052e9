/*
 * Shows Main.PIDGen with the nature it gives (PID % 25) and can replace it with a random PID of a
 * chosen nature. Only OK copies the value back to Main.PIDGen, so any other close leaves it
 * unchanged. The nature list is in PID % 25 order. Editing the PID moves the list, but picking a
 * nature changes the PID only on Generate.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Pokesav_Advance
{
    /// <summary>
    /// Edits Main.PIDGen, and makes random PIDs of a chosen nature (PID % 25).
    /// </summary>
    public class PID_Gen : Form
    {
        private NumericUpDown numericUpDown_PID;
        private ComboBox comboBox_Nature;
        private Button button_Generate, button_OK;

        public PID_Gen()
        {
            // A Maximum of uint.MaxValue lets any 32-bit PID be shown.
            numericUpDown_PID = new NumericUpDown { Location = new Point(12, 12), Width = 100, Maximum = uint.MaxValue, Value = Main.PIDGen };
            comboBox_Nature = new ComboBox { Location = new Point(118, 12), Width = 90, DropDownStyle = ComboBoxStyle.DropDownList };
            comboBox_Nature.Items.AddRange("Hardy Lonely Brave Adamant Naughty Bold Docile Relaxed Impish Lax Timid Hasty Serious Jolly Naive Modest Mild Quiet Bashful Rash Calm Gentle Sassy Careful Quirky".Split(' '));
            comboBox_Nature.SelectedIndex = (int)(Main.PIDGen % 25);
            button_Generate = new Button { Text = "Generate", Location = new Point(12, 42) };
            button_OK = new Button { Text = "OK", Location = new Point(133, 42) };
            numericUpDown_PID.ValueChanged += numericUpDown_PID_ValueChanged;
            button_Generate.Click += button_Generate_Click;
            button_OK.Click += button_OK_Click;
            Controls.AddRange(new Control[] { numericUpDown_PID, comboBox_Nature, button_Generate, button_OK });
            ClientSize = new Size(220, 77);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Text = "PID: " + Main.PokemonList[Main.PokemonID];
        }

        private void numericUpDown_PID_ValueChanged(object sender, EventArgs e)
        {
            comboBox_Nature.SelectedIndex = (int)(numericUpDown_PID.Value % 25);
        }

        private void button_Generate_Click(object sender, EventArgs e)
        {
            Random r = new Random();
            // Two draws of 0 to 0xFFFF make a full 32-bit value, held as ulong so the adjustment
            // below cannot wrap.
            ulong pid = (ulong)r.Next(0x10000) << 16 | (uint)r.Next(0x10000);
            // Moves the PID to the chosen nature, staying within 32 bits.
            pid = pid - pid % 25 + (uint)comboBox_Nature.SelectedIndex;
            // Since 4294967295 % 25 = 20, a value rounded down to 4294967275 overflows for natures
            // 21 to 24. Nature 24 gives 4294967299, and taking 25 off leaves 4294967274, which is
            // still nature 24.
            if (pid > uint.MaxValue)
                pid -= 25;
            // Setting Value fires numericUpDown_PID_ValueChanged, which selects the same nature
            // again.
            numericUpDown_PID.Value = pid;
        }

        private void button_OK_Click(object sender, EventArgs e)
        {
            Main.PIDGen = (uint)numericUpDown_PID.Value;
            Close();
        }
    }
}
