/*
 * Loads a Game Boy Advance save, picks the newer of its two save slots, and joins the PC storage
 * spread over sections 5 to 13 into one buffer, PC. A record chosen in the list is decrypted into
 * Main.PKM and handed to PokemonEditor. It is encrypted back into PC only if its bytes changed.
 * Save then copies PC into the same sections of the file with fresh checksums. The static members
 * are shared with the editor and its dialogs, so OpenSave must succeed before Edit or Save does
 * anything.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Pokesav_Advance
{
    /// <summary>
    /// The main window: opens a save file, lists a PC box, edits a slot in PokemonEditor and
    /// saves. Its static members hold the games' tables and what the editor reads and writes.
    /// </summary>
    public class Main : Form
    {
        /// <summary>
        /// PKM carries the decrypted 80-byte record between button_Edit_Click and PokemonEditor.
        /// Block_00 is a 0x1000-byte stream over section 0 of the opened slot, built on the Save
        /// array itself.
        /// </summary>
        public static MemoryStream PKM = new MemoryStream(new byte[80]), Block_00;
        public static byte[] Name_ = new byte[7];
        /// <summary>0 Ruby/Sapphire, 1 FireRed, 2 LeafGreen, 3 Emerald.</summary>
        public static int Version;
        /// <summary>
        /// PID_Gen reads and writes PIDGen, and uses PokemonID as an index into PokemonList for its
        /// title.
        /// </summary>
        public static uint PIDGen, PokemonID, PokemonLanguage;
        public static string[] PokemonList, ItemList, MoveList, LocationList, AbilityList, CharTable;
        /// <summary>
        /// The static constructor fills these from the numbered columns of Pokemon.txt and
        /// Moves.txt, one entry per row in file order.
        /// </summary>
        public static uint[] BaseHP, BaseAttack, BaseDefense, BaseSpeed, BaseSpecial_Attack, BaseSpecial_Defense, ExperienceGroup, Ability1List, Ability2List, PPList;
        /// <summary>
        /// Each Deoxys array has one entry per Version value. The tests expect index 1, FireRed, to
        /// give an Attack base of 180.
        /// </summary>
        public static uint[] DeoxysHP = { 50, 50, 50, 50 };
        public static uint[] DeoxysAttack = { 150, 180, 70, 95 };
        public static uint[] DeoxysDefense = { 50, 20, 160, 90 };
        public static uint[] DeoxysSpeed = { 150, 150, 90, 180 };
        public static uint[] DeoxysSpecial_Attack = { 150, 180, 70, 95 };
        public static uint[] DeoxysSpecial_Defense = { 50, 20, 160, 90 };

        /// <summary>
        /// The order of the substructures in the file, by PID % 24.
        /// </summary>
        private static readonly string[] Orders = "GAEM GAME GEAM GEMA GMAE GMEA AGEM AGME AEGM AEMG AMGE AMEG EGAM EGMA EAGM EAMG EMGA EMAG MGAE MGEA MAGE MAEG MEGA MEAG".Split(' ');

        /// <summary>
        /// PC holds sections 5 to 13 back to back: eight of 0xF80 bytes and one of 0x7D0, so 8 ×
        /// 3968 + 2000 = 33744 bytes.
        /// </summary>
        private byte[] Save, PC = new byte[33744];
        /// <summary>
        /// Indexed by section ID, each entry is that section's offset in Save, because a slot
        /// stores its fourteen sections in rotated order.
        /// </summary>
        private int[] Sections = new int[14];
        private string SavePath;

        private Button button_Open, button_Save, button_Edit;
        private ComboBox comboBox_Version;
        private NumericUpDown numericUpDown_Box;
        private ListBox listBox_Slots;

        /// <summary>
        /// Runs before Main is first used. A missing file, or a column that uint.Parse rejects,
        /// throws here and leaves the type unusable.
        /// </summary>
        static Main()
        {
            string[][] pokemon = Read("Pokemon.txt"), moves = Read("Moves.txt");
            PokemonList = pokemon.Select(p => p[0]).ToArray();
            BaseHP = Column(pokemon, 1);
            BaseAttack = Column(pokemon, 2);
            BaseDefense = Column(pokemon, 3);
            BaseSpeed = Column(pokemon, 4);
            BaseSpecial_Attack = Column(pokemon, 5);
            BaseSpecial_Defense = Column(pokemon, 6);
            ExperienceGroup = Column(pokemon, 7);
            Ability1List = Column(pokemon, 8);
            Ability2List = Column(pokemon, 9);
            MoveList = moves.Select(m => m[0]).ToArray();
            PPList = Column(moves, 1);
            ItemList = Read("Items.txt").Select(i => i[0]).ToArray();
            AbilityList = Read("Abilities.txt").Select(a => a[0]).ToArray();
            LocationList = Read("Locations.txt").Select(l => l[0]).ToArray();
            CharTable = Read("CharTable.txt").Select(c => c[0]).ToArray();
        }

        private static string[][] Read(string file)
        {
            // Each line of the file in the data folder beside the executable becomes its
            // tab-separated fields. The name lists keep only the first field.
            return File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", file)).Select(l => l.Split('\t')).ToArray();
        }

        private static uint[] Column(string[][] rows, int column)
        {
            return rows.Select(r => uint.Parse(r[column])).ToArray();
        }

        public Main()
        {
            button_Open = new Button { Text = "Open...", Location = new Point(12, 12) };
            button_Save = new Button { Text = "Save", Location = new Point(93, 12), Enabled = false };
            comboBox_Version = new ComboBox { Location = new Point(60, 45), Width = 120, DropDownStyle = ComboBoxStyle.DropDownList };
            comboBox_Version.Items.AddRange(new object[] { "Ruby/Sapphire", "FireRed", "LeafGreen", "Emerald" });
            // This is set before the handler is attached, so Version keeps its default 0, which
            // matches this choice.
            comboBox_Version.SelectedIndex = 0;
            // Boxes are numbered from 1 here, and Offset subtracts one.
            numericUpDown_Box = new NumericUpDown { Location = new Point(60, 75), Width = 50, Minimum = 1, Maximum = 14 };
            listBox_Slots = new ListBox { Location = new Point(12, 105), Size = new Size(236, 260) };
            button_Edit = new Button { Text = "Edit", Location = new Point(12, 372), Enabled = false };
            Controls.AddRange(new Control[] { button_Open, button_Save, new Label { Text = "Game:", Location = new Point(12, 48), AutoSize = true }, comboBox_Version, new Label { Text = "Box:", Location = new Point(12, 77), AutoSize = true }, numericUpDown_Box, listBox_Slots, button_Edit });
            button_Open.Click += button_Open_Click;
            button_Save.Click += button_Save_Click;
            comboBox_Version.SelectedIndexChanged += comboBox_Version_SelectedIndexChanged;
            numericUpDown_Box.ValueChanged += numericUpDown_Box_ValueChanged;
            listBox_Slots.DoubleClick += listBox_Slots_DoubleClick;
            button_Edit.Click += button_Edit_Click;
            ClientSize = new Size(260, 407);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            Text = "Save Editor";
        }

        private void button_Open_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog { Filter = "Save files (*.sav)|*.sav|All files (*.*)|*.*" };
            if (dialog.ShowDialog() == DialogResult.OK)
                OpenSave(dialog.FileName);
        }

        /// <summary>
        /// Reads the file, takes the slot with a valid signature and the larger save index, and
        /// joins the data of its sections 5 to 13 into the PC buffer.
        /// </summary>
        private void OpenSave(string path)
        {
            byte[] file = File.ReadAllBytes(path);
            int slot = -1;
            // Two slots of 14 sections of 0x1000 bytes need 0x1C000 bytes. A shorter file is
            // refused before anything past its end is read.
            if (file.Length >= 0x1C000)
            {
                foreach (int s in new[] { 0, 0xE000 })
                {
                    // A slot counts only if the signature sits at 0xFF8 of its first section.
                    // Between two valid slots the larger save index at 0xFFC wins, and a tie keeps
                    // the slot at 0 because the comparison is strict.
                    if (BitConverter.ToUInt32(file, s + 0xFF8) == 0x08012025 && (slot < 0 || BitConverter.ToUInt32(file, s + 0xFFC) > BitConverter.ToUInt32(file, slot + 0xFFC)))
                        slot = s;
                }
            }
            if (slot < 0)
            {
                MessageBox.Show("This is not a save file of the Game Boy Advance games.", "Open");
                return;
            }
            Save = file;
            SavePath = path;
            // Each section's ID is at 0xFF4. In the tests' slot B, rotated by 7, the section at
            // 0xE000 + 12 × 0x1000 has ID 5, so Sections[5] points there.
            for (int i = 0; i < 14; i++)
                Sections[BitConverter.ToUInt16(file, slot + i * 0x1000 + 0xFF4)] = slot + i * 0x1000;
            Block_00 = new MemoryStream(file, Sections[0], 0x1000);
            // Only the first 0xF80 bytes of a section go to PC. Section 13 adds just 0x7D0, which
            // ends PC exactly.
            for (int i = 5; i < 14; i++)
                Array.Copy(file, Sections[i], PC, (i - 5) * 0xF80, i < 13 ? 0xF80 : 0x7D0);
            button_Save.Enabled = true;
            button_Edit.Enabled = true;
            ListSlots();
        }

        private void ListSlots()
        {
            // SelectedIndex is -1 when nothing is selected, and 0 is used then. This way a slot is
            // always selected after listing, and Edit gets a valid offset.
            int selected = Math.Max(listBox_Slots.SelectedIndex, 0);
            listBox_Slots.Items.Clear();
            for (int s = 0; s < 30; s++)
                listBox_Slots.Items.Add((s + 1) + ": " + PokemonList[BitConverter.ToUInt16(Decrypt(Offset(s)), 32)]);
            listBox_Slots.SelectedIndex = selected;
        }

        private int Offset(int slot)
        {
            // Four bytes precede the first box, and each record takes 80 bytes. Box 2, slot 3
            // gives 4 + (30 + 2) × 80 = 2564. The last slot of box 14 ends at byte 33604, inside
            // PC.
            return 4 + (((int)numericUpDown_Box.Value - 1) * 30 + slot) * 80;
        }

        /// <summary>
        /// The 80 bytes at offset o of the PC buffer, with the substructures XORed with PID ^ OT ID
        /// and put in the order G, A, E, M.
        /// </summary>
        private byte[] Decrypt(int o)
        {
            byte[] plain = new byte[80];
            Array.Copy(PC, o, plain, 0, 32);
            // The first 32 bytes are stored unencrypted. The key is the PID XORed with the 32-bit
            // word after it.
            uint pid = BitConverter.ToUInt32(PC, o), key = pid ^ BitConverter.ToUInt32(PC, o + 4);
            for (int i = 0; i < 4; i++)
                Crypt(PC, o + 32 + i * 12, plain, 32 + "GAEM".IndexOf(Orders[pid % 24][i]) * 12, key);
            return plain;
        }

        /// <summary>
        /// Writes a record into the PC buffer at offset o: new checksum, substructures in the
        /// order of its PID and XORed with its PID ^ OT ID.
        /// </summary>
        private void Encrypt(byte[] plain, int o)
        {
            // The checksum is the wrapping 16-bit sum of the 24 plain words from byte 32 on, taken
            // before encryption.
            ushort sum = 0;
            for (int i = 32; i < 80; i += 2)
                sum += BitConverter.ToUInt16(plain, i);
            BitConverter.GetBytes(sum).CopyTo(plain, 28);
            // This copy must run after the checksum is stored at byte 28, so the header carries
            // the new value.
            Array.Copy(plain, 0, PC, o, 32);
            uint pid = BitConverter.ToUInt32(plain, 0), key = pid ^ BitConverter.ToUInt32(plain, 4);
            for (int i = 0; i < 4; i++)
                Crypt(plain, 32 + "GAEM".IndexOf(Orders[pid % 24][i]) * 12, PC, o + 32 + i * 12, key);
        }

        /// <summary>
        /// XORs the three 32-bit words of one 12-byte block with key. XOR undoes itself, so the
        /// same routine serves both Decrypt and Encrypt.
        /// </summary>
        private static void Crypt(byte[] from, int f, byte[] to, int t, uint key)
        {
            for (int j = 0; j < 12; j += 4)
                BitConverter.GetBytes(BitConverter.ToUInt32(from, f + j) ^ key).CopyTo(to, t + j);
        }

        private void button_Edit_Click(object sender, EventArgs e)
        {
            int o = Offset(listBox_Slots.SelectedIndex);
            byte[] plain = Decrypt(o);
            // The editor gets a copy, so plain stays as the unedited bytes to compare against.
            PKM = new MemoryStream((byte[])plain.Clone());
            using (PokemonEditor editor = new PokemonEditor())
                editor.ShowDialog();
            // The editor writes the record only on OK; unchanged bytes leave the slot as it was.
            byte[] edited = PKM.ToArray();
            // A closed editor with no change leaves PC byte for byte as loaded, since only a
            // difference triggers Encrypt.
            if (!edited.SequenceEqual(plain))
                Encrypt(edited, o);
            ListSlots();
        }

        private void listBox_Slots_DoubleClick(object sender, EventArgs e)
        {
            // Nothing happens before a save is opened, because Edit stays disabled until OpenSave
            // succeeds.
            if (button_Edit.Enabled)
                button_Edit_Click(sender, e);
        }

        private void button_Save_Click(object sender, EventArgs e)
        {
            // Sections 0 to 4 are written back exactly as read.
            for (int i = 5; i < 14; i++)
            {
                int size = i < 13 ? 0xF80 : 0x7D0;
                Array.Copy(PC, (i - 5) * 0xF80, Save, Sections[i], size);
                uint sum = 0;
                for (int j = 0; j < size; j += 4)
                    sum += BitConverter.ToUInt32(Save, Sections[i] + j);
                // The 32-bit sum is folded to 16 bits by adding its high half to its low half and
                // truncating. For example, 0x0001FFFF gives 0x1 + 0xFFFF = 0x10000, which is
                // stored as 0.
                BitConverter.GetBytes((ushort)((sum >> 16) + (sum & 0xFFFF))).CopyTo(Save, Sections[i] + 0xFF6);
            }
            // Overwrites the file the save was opened from.
            File.WriteAllBytes(SavePath, Save);
        }

        private void comboBox_Version_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Version is static and read by the editor, so the choice applies to the next record
            // opened.
            Version = comboBox_Version.SelectedIndex;
        }

        private void numericUpDown_Box_ValueChanged(object sender, EventArgs e)
        {
            // Before a save is opened, Save is null and PC holds no box to list.
            if (Save != null)
                ListSlots();
        }
    }
}
