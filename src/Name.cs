/*
 * Lets the user type either the nickname or the OT name, chosen by PokemonEditor.nick. On OK it
 * encodes each character as its index in Main.CharTable, writing into the existing byte array in
 * place, so callers see the result through the same reference.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Pokesav_Advance
{
    /// <summary>
    /// Edits the nickname (while PokemonEditor.nick is true) or the OT name, and on OK encodes
    /// it through Main.CharTable into PokemonEditor.Nickname_ or Main.Name_.
    /// </summary>
    public class Name : Form
    {
        private TextBox textBox_Name;
        private Button button_OK;

        public Name()
        {
            // The text box allows 10 characters for a nickname and 7 for an OT name.
            textBox_Name = new TextBox { Location = new Point(12, 12), Width = 120, MaxLength = PokemonEditor.nick ? 10 : 7, Text = PokemonEditor.nick ? PokemonEditor.NicknameStr : PokemonEditor.NameStr };
            button_OK = new Button { Text = "OK", Location = new Point(138, 10) };
            button_OK.Click += button_OK_Click;
            Controls.AddRange(new Control[] { textBox_Name, button_OK });
            AcceptButton = button_OK;
            ClientSize = new Size(225, 45);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Text = PokemonEditor.nick ? "Nickname" : "OT Name";
        }

        private void button_OK_Click(object sender, EventArgs e)
        {
            byte[] name = PokemonEditor.nick ? PokemonEditor.Nickname_ : Main.Name_;
            int n = 0;
            foreach (char c in textBox_Name.Text)
            {
                int letter = Array.IndexOf(Main.CharTable, c.ToString());
                // Characters not found in CharTable are skipped, and any past the array's length
                // are dropped. For example, "R{ed" yields three codes in the tests.
                if (letter >= 0 && n < name.Length)
                    name[n++] = (byte)letter;
            }
            // The rest of the array is filled with 0xFF. Closing without OK leaves the array as it
            // was.
            while (n < name.Length)
                name[n++] = 0xFF;
            Close();
        }
    }
}
