/*
 * Shows one Pokémon record in a tabbed Windows Forms editor. On load it walks the byte stream
 * Main.PKM from offset 0, decoding little-endian fields and bit-packed words into the controls;
 * names become text through Main.CharTable up to the first 0xFF byte. Experience and level convert
 * into each other through PKM.ExpToLvl and PKM.LvlToExp, and changes to them or to any IV
 * recompute the six stats from base stats, IVs, EVs, level and a nature chosen by PID % 25. The
 * DoWork flag is the shared guard that stops these handlers from feeding back into each other.
 * Nickname and OT name are edited in a separate Name dialog through static buffers and the static
 * nick flag.
 */
using System;
using System.Windows.Forms;

namespace Pokesav_Advance
{
	/// <summary>
	/// Summary description for PokemonEditor.
	/// </summary>
	public partial class PokemonEditor : System.Windows.Forms.Form
	{
		/// <summary>
		/// Packed words are kept whole as read from the stream so their bit fields can be split
		/// out. ReadLetter is only scratch for one decoded name byte.
		/// </summary>
		private uint PPUps, LevelMet_Hometown_Ball_OTGender, IVs_Egg_Ability, ReadLetter, Ribbons;
		/// <summary>
		/// PID also drives the nature multipliers in CalculateStats. Pokemon holds the species
		/// number, which is used directly as the species combo index.
		/// </summary>
		private uint PID, TID, SID, Pokemon;
		/// <summary>
		/// Static so the Name dialog, a separate form, can reach the decoded names and the raw
		/// nickname bytes.
		/// </summary>
		public static string NicknameStr, NameStr;
		/// <summary>
		/// Raw nickname in character-table codes; the text ends at the first 0xFF byte, or after
		/// all 10 bytes if there is none.
		/// </summary>
		public static byte[] Nickname_ = new byte[10];
		/// <summary>
		/// True while the Name dialog edits the nickname, false while it edits the OT name.
		/// </summary>
		public static bool nick;
		/// <summary>
		/// Guard for the stat and level/experience handlers; it starts false by field default, so
		/// CalculateStats does nothing until something turns it on. CalculateHiddenPower always
		/// leaves it true on exit.
		/// </summary>
		private bool DoWork;
		/// <summary>
		/// Results of CalculateStats and the base stats it used; only the NumericUpDown boxes show
		/// them.
		/// </summary>
		private uint HP, Atk, Def, SpA, SpD, Spe, EVs, BaseHP, BaseAttack, BaseDefense, BaseSpeed, BaseSpecialAttack, BaseSpecialDefense;
		/// <summary>
		/// Nature multipliers, reset on every CalculateStats run; HP has none.
		/// </summary>
		private double AttackMod = 1.0, DefenseMod = 1.0, Special_AttackMod = 1.0, Special_DefenseMod = 1.0, SpeedMod = 1.0;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button button_OK;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.Button button_PID;
		private System.Windows.Forms.ComboBox comboBox_Pokemon;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Button button_Nickname;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.NumericUpDown numericUpDown_Friendship;
		private System.Windows.Forms.Label label_Egg_Friend;
		private System.Windows.Forms.ComboBox comboBox_Item;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.Label label_HiddenPower;
		private System.Windows.Forms.ComboBox comboBox_HiddenPower;
		private System.Windows.Forms.Button button_RandomIV;
		private System.Windows.Forms.Button button_RandomEV;
		private System.Windows.Forms.Label label49;
		private System.Windows.Forms.NumericUpDown numericUpDown_Level;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.NumericUpDown numericUpDown_Experience;
		private System.Windows.Forms.PictureBox pictureBox_Spe;
		private System.Windows.Forms.PictureBox pictureBox_SpD;
		private System.Windows.Forms.PictureBox pictureBox_SpA;
		private System.Windows.Forms.PictureBox pictureBox_Def;
		private System.Windows.Forms.PictureBox pictureBox_Atk;
		private System.Windows.Forms.NumericUpDown numericUpDown_HP;
		private System.Windows.Forms.NumericUpDown numericUpDown_Atk;
		private System.Windows.Forms.Label label43;
		private System.Windows.Forms.Label label44;
		private System.Windows.Forms.NumericUpDown numericUpDown_Def;
		private System.Windows.Forms.NumericUpDown numericUpDown_Spe;
		private System.Windows.Forms.Label label45;
		private System.Windows.Forms.Label label46;
		private System.Windows.Forms.NumericUpDown numericUpDown_SpA;
		private System.Windows.Forms.NumericUpDown numericUpDown_SpD;
		private System.Windows.Forms.Label label47;
		private System.Windows.Forms.Label label48;
		private System.Windows.Forms.NumericUpDown numericUpDown_HPEV;
		private System.Windows.Forms.NumericUpDown numericUpDown_AtkEV;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.NumericUpDown numericUpDown_DefEV;
		private System.Windows.Forms.NumericUpDown numericUpDown_SpeEV;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.NumericUpDown numericUpDown_SpAEV;
		private System.Windows.Forms.NumericUpDown numericUpDown_SpDEV;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.NumericUpDown numericUpDown_HPIV;
		private System.Windows.Forms.NumericUpDown numericUpDown_AtkIV;
		private System.Windows.Forms.Label label23;
		private System.Windows.Forms.Label label22;
		private System.Windows.Forms.NumericUpDown numericUpDown_DefIV;
		private System.Windows.Forms.NumericUpDown numericUpDown_SpeIV;
		private System.Windows.Forms.Label label21;
		private System.Windows.Forms.Label label20;
		private System.Windows.Forms.NumericUpDown numericUpDown_SpAIV;
		private System.Windows.Forms.NumericUpDown numericUpDown_SpDIV;
		private System.Windows.Forms.Label label19;
		private System.Windows.Forms.Label label18;
		private System.Windows.Forms.TabPage tabPage3;
		private System.Windows.Forms.ComboBox comboBox_Move1;
		private System.Windows.Forms.Label label25;
		private System.Windows.Forms.ComboBox comboBox_Move2;
		private System.Windows.Forms.Label label26;
		private System.Windows.Forms.Label label32;
		private System.Windows.Forms.ComboBox comboBox_Move3;
		private System.Windows.Forms.NumericUpDown numericUpDown_PPUp4;
		private System.Windows.Forms.Label label27;
		private System.Windows.Forms.Label label33;
		private System.Windows.Forms.ComboBox comboBox_Move4;
		private System.Windows.Forms.NumericUpDown numericUpDown_PPUp3;
		private System.Windows.Forms.Label label28;
		private System.Windows.Forms.Label label34;
		private System.Windows.Forms.NumericUpDown numericUpDown_PP1;
		private System.Windows.Forms.Label label35;
		private System.Windows.Forms.NumericUpDown numericUpDown_PPUp2;
		private System.Windows.Forms.NumericUpDown numericUpDown_PP2;
		private System.Windows.Forms.NumericUpDown numericUpDown_PPUp1;
		private System.Windows.Forms.Label label31;
		private System.Windows.Forms.Label label30;
		private System.Windows.Forms.Label label24;
		private System.Windows.Forms.NumericUpDown numericUpDown_PP3;
		private System.Windows.Forms.NumericUpDown numericUpDown_PP4;
		private System.Windows.Forms.Label label29;
		private System.Windows.Forms.TabPage tabPage4;
		private System.Windows.Forms.Button button_InputOT;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.ComboBox comboBox_Game;
		private System.Windows.Forms.RadioButton radioButton_Male;
		private System.Windows.Forms.NumericUpDown numericUpDown_TID;
		private System.Windows.Forms.Button button_Name;
		private System.Windows.Forms.NumericUpDown numericUpDown_SID;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label42;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.NumericUpDown numericUpDown_LevelMet;
		private System.Windows.Forms.RadioButton radioButton_Female;
		private System.Windows.Forms.Label label41;
		private System.Windows.Forms.ComboBox comboBox_Ball;
		private System.Windows.Forms.ComboBox comboBox_Language;
		private System.Windows.Forms.Label label39;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.ComboBox comboBox_Met;
		private System.Windows.Forms.NumericUpDown numericUpDown_Cool;
		private System.Windows.Forms.NumericUpDown numericUpDown_Beauty;
		private System.Windows.Forms.Label label36;
		private System.Windows.Forms.Label label37;
		private System.Windows.Forms.NumericUpDown numericUpDown_Cute;
		private System.Windows.Forms.NumericUpDown numericUpDown_Feel;
		private System.Windows.Forms.Label label38;
		private System.Windows.Forms.Label label40;
		private System.Windows.Forms.NumericUpDown numericUpDown_Smart;
		private System.Windows.Forms.NumericUpDown numericUpDown_Tough;
		private System.Windows.Forms.Label label50;
		private System.Windows.Forms.Label label51;
		private System.Windows.Forms.CheckBox checkBox_Fateful_Encounter;
		private System.Windows.Forms.CheckBox checkBox_Egg;
		private System.Windows.Forms.NumericUpDown numericUpDown_PKRS;
		private System.Windows.Forms.ComboBox comboBox_Ability;
		private System.Windows.Forms.Label label52;
		private System.Windows.Forms.Label label9;

		public PokemonEditor()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		
		private void PokemonEditor_Load(object sender, EventArgs e)
		{
			// Initial selection only; the stored moves overwrite these further down, once the
			// stream reaches offset 44.
			comboBox_Move1.SelectedIndex = 0;
			comboBox_Move2.SelectedIndex = 0;
			comboBox_Move3.SelectedIndex = 0;
			comboBox_Move4.SelectedIndex = 0;

			Main.PKM.Position = 0;
			// Offsets 0–3, least significant byte first. When the top byte is 0x80 or more, the
			// int sum goes negative, but the unchecked cast (the C# default) keeps the same 32
			// bits.
			PID = (uint)(Main.PKM.ReadByte() + (Main.PKM.ReadByte() << 8) + (Main.PKM.ReadByte() << 16) + (Main.PKM.ReadByte() << 24));
			this.button_PID.Text = PID.ToString();

			// TID at offsets 4–5 and SID at 6–7, both little-endian.
			TID = (uint)(Main.PKM.ReadByte() + (Main.PKM.ReadByte() << 8));
			SID = (uint)(Main.PKM.ReadByte() + (Main.PKM.ReadByte() << 8));
			this.numericUpDown_TID.Value = TID;
			this.numericUpDown_SID.Value = SID;

			// Offsets 8–17 are copied into the shared Nickname_ buffer so the Name dialog starts
			// from the stored bytes.
			for (int a = 0; a < 10; a++)
			{
				Nickname_[a] = (byte)Main.PKM.ReadByte();
			}
			NicknameStr = "";
			// Setting a to the loop bound ends the loop at the first 0xFF terminator; for example,
			// codes X, Y, 0xFF yield two characters and ignore the rest.
			for (int a = 0; a < 10; a++)
			{
				if (Nickname_[a] != 0xFF)
				{
					NicknameStr += Main.CharTable[Nickname_[a]];
				}
				else
				{
					a=10;
				}
			}
			this.button_Nickname.Text = NicknameStr;

			// Offset 18 is used directly as the language list index; offset 19 is read and
			// discarded so the OT name starts at 20.
			this.comboBox_Language.SelectedIndex = Main.PKM.ReadByte();
			Main.PKM.ReadByte();

			// OT name at offsets 20–26, decoded the same way as the nickname but with a 7-byte
			// limit.
			for (int a = 0; a < 7; a++)
			{
				Main.Name_[a] = (byte)Main.PKM.ReadByte();
			}
			NameStr = "";
			for (int a = 0; a < 7; a++)
			{
				if (Main.Name_[a] != 0xFF)
				{
					NameStr += Main.CharTable[Main.Name_[a]];
				}
				else
				{
					a=7;
				}
			}
			this.button_Name.Text = NameStr;

			// Jumps past offsets 27–31, which are never read here.
			Main.PKM.Position = 32;
			Pokemon = (uint)(Main.PKM.ReadByte() + (Main.PKM.ReadByte() << 8));
			this.comboBox_Pokemon.SelectedIndex = (int)Pokemon;
			// Item at 34–35 becomes the item list index unchanged; experience follows at 36–39.
			this.comboBox_Item.SelectedIndex = (Main.PKM.ReadByte() + (Main.PKM.ReadByte() << 8));
			this.numericUpDown_Experience.Value = (uint)(Main.PKM.ReadByte() + (Main.PKM.ReadByte() << 8) + (Main.PKM.ReadByte() << 16) + (Main.PKM.ReadByte() << 24));

			// Offset 40 packs four 2-bit PP-up counts, move 1 in the low bits. Example: 0xE4 = 11
			// 10 01 00 gives 0, 1, 2, 3 for moves 1–4.
			PPUps = (uint)Main.PKM.ReadByte();
			this.numericUpDown_PPUp1.Value = (PPUps) & 0x3;
			this.numericUpDown_PPUp2.Value = (PPUps & 0xC) >> 2;
			this.numericUpDown_PPUp3.Value = (PPUps & (0x30)) >> 4;
			this.numericUpDown_PPUp4.Value = (PPUps & (0xC0)) >> 6;
			this.numericUpDown_Friendship.Value = Main.PKM.ReadByte();

			// Offsets 42–43 are skipped, and moves follow as four little-endian words at 44–51.
			Main.PKM.ReadByte();
			Main.PKM.ReadByte();
			this.comboBox_Move1.SelectedIndex = Main.PKM.ReadByte() + (Main.PKM.ReadByte() << 8);
			this.comboBox_Move2.SelectedIndex = Main.PKM.ReadByte() + (Main.PKM.ReadByte() << 8);
			this.comboBox_Move3.SelectedIndex = Main.PKM.ReadByte() + (Main.PKM.ReadByte() << 8);
			this.comboBox_Move4.SelectedIndex = Main.PKM.ReadByte() + (Main.PKM.ReadByte() << 8);
			// Offsets 52–55 are skipped.
			Main.PKM.ReadByte();
			Main.PKM.ReadByte();
			Main.PKM.ReadByte();
			Main.PKM.ReadByte();

			// EVs at 56–61 in the order HP, Attack, Defense, Speed, Sp. Atk, Sp. Def, which is the
			// same order the IV word uses.
			this.numericUpDown_HPEV.Value = Main.PKM.ReadByte();
			this.numericUpDown_AtkEV.Value = Main.PKM.ReadByte();
			this.numericUpDown_DefEV.Value = Main.PKM.ReadByte();
			this.numericUpDown_SpeEV.Value = Main.PKM.ReadByte();
			this.numericUpDown_SpAEV.Value = Main.PKM.ReadByte();
			this.numericUpDown_SpDEV.Value = Main.PKM.ReadByte();
			// Six one-byte values at 62–67, then offset 68 into the PKRS box and offset 69 as the
			// met-location index.
			this.numericUpDown_Cool.Value = Main.PKM.ReadByte();
			this.numericUpDown_Beauty.Value = Main.PKM.ReadByte();
			this.numericUpDown_Cute.Value = Main.PKM.ReadByte();
			this.numericUpDown_Smart.Value = Main.PKM.ReadByte();
			this.numericUpDown_Tough.Value = Main.PKM.ReadByte();
			this.numericUpDown_Feel.Value = Main.PKM.ReadByte();
			this.numericUpDown_PKRS.Value = Main.PKM.ReadByte();
			this.comboBox_Met.SelectedIndex = Main.PKM.ReadByte();
			// Offsets 70–71 pack level met (bits 0–6), game (7–10), ball (11–14) and OT gender
			// (bit 15). Example: 0x2385 gives level 5, game index 7, ball index 4, male.
			LevelMet_Hometown_Ball_OTGender = (uint)(Main.PKM.ReadByte() + (Main.PKM.ReadByte() << 8));
			this.numericUpDown_LevelMet.Value = (LevelMet_Hometown_Ball_OTGender) & 0x7F;
			this.comboBox_Game.SelectedIndex = ((int)(LevelMet_Hometown_Ball_OTGender) & 0x780) >> 7;
			this.comboBox_Ball.SelectedIndex = ((int)(LevelMet_Hometown_Ball_OTGender) & 0x7800) >> 11;

			if ((LevelMet_Hometown_Ball_OTGender & 0x8000) == 0x8000)
				this.radioButton_Female.Checked = true;
			else
				this.radioButton_Male.Checked = true;

			// Offsets 72–75 hold six 5-bit IVs, HP lowest at shift 0, then Atk, Def, Spe, SpA and
			// SpD at shifts 5 through 25.
			IVs_Egg_Ability = (uint)(Main.PKM.ReadByte() + (Main.PKM.ReadByte() << 8) + (Main.PKM.ReadByte() << 16) + (Main.PKM.ReadByte() << 24));
			this.numericUpDown_HPIV.Value = (IVs_Egg_Ability) & 0x1F;
			this.numericUpDown_AtkIV.Value = (IVs_Egg_Ability >> 5) & 0x1F;
			this.numericUpDown_DefIV.Value = (IVs_Egg_Ability >> 10) & 0x1F;
			this.numericUpDown_SpeIV.Value = (IVs_Egg_Ability >> 15) & 0x1F;
			this.numericUpDown_SpAIV.Value = (IVs_Egg_Ability >> 20) & 0x1F;
			this.numericUpDown_SpDIV.Value = (IVs_Egg_Ability >> 25) & 0x1F;

			// Bit 30 is the egg flag.
			if ((IVs_Egg_Ability & 0x40000000) == 0x40000000)
				this.checkBox_Egg.Checked = true;
			else
				this.checkBox_Egg.Checked = false;

			// Bit 31 selects the second ability only when the list has exactly two entries;
			// otherwise the current selection is left as it is.
			if ((IVs_Egg_Ability & 0x80000000) == 0x80000000)
			{
				if (this.comboBox_Ability.Items.Count == 2)
					this.comboBox_Ability.SelectedIndex = 1;
			}

			// Offsets 76–79 are read as one word, of which only bit 31 is used, for the
			// fateful-encounter box.
			Ribbons = (uint)(Main.PKM.ReadByte() + (Main.PKM.ReadByte() << 8) + (Main.PKM.ReadByte() << 16) + (Main.PKM.ReadByte() << 24));
			if ((Ribbons & 0x80000000) == 0x80000000)
				this.checkBox_Fateful_Encounter.Checked = true;
			else
				this.checkBox_Fateful_Encounter.Checked = false;
		}

		private void tabControl1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			
		}

		private void button_InputOT_Click(object sender, System.EventArgs e)
		{
			// Copies the trainer's name bytes 0–6 from Main.Block_00 into Main.Name_, replacing
			// the stored OT name. The stream is then rewound to decode the same bytes into text.
			Main.Block_00.Position = 0;
			Main.Block_00.Read(Main.Name_, 0, 7);
			Main.Block_00.Position = 0;
			NameStr = "";
			for (int a = 0; a < 7; a++)
			{
				// ReadByte returns the byte as an int; 255 is the 0xFF terminator.
				ReadLetter = Convert.ToUInt32(Main.Block_00.ReadByte());
				if (ReadLetter != 255)
				{
					NameStr += Main.CharTable[ReadLetter];
				}
				else
				{
					a = 7;
				}
			}
			this.button_Name.Text = NameStr;

			// OT gender is bit 0 of offset 8 in Block_00, a different place than bit 15 of the
			// origin word used on load.
			Main.Block_00.Position = 0x8;
			if ((Main.Block_00.ReadByte() & 0x1) == 0x1)
			{
				this.radioButton_Female.Checked = true;
			}
			else
			{
				this.radioButton_Male.Checked = true;
			}

			// TID and SID are read little-endian from offsets 0xA–0xD.
			Main.Block_00.Position = 0xA;
			this.numericUpDown_TID.Value = Main.Block_00.ReadByte() + (Main.Block_00.ReadByte() << 8);
			this.numericUpDown_SID.Value = Main.Block_00.ReadByte() + (Main.Block_00.ReadByte() << 8);
		}

		private void button_Name_Click(object sender, System.EventArgs e)
		{
			// Opened with nick still false, so the dialog works on the OT name. The label is
			// rebuilt afterwards from whatever the dialog left in Main.Name_.
			Form Name = new Name();

			Name.ShowDialog();
			Name.Dispose();

			NameStr = "";
			for (int a = 0; a < 7; a++)
			{
				if (Main.Name_[a] != 0xFF)
				{
					NameStr += Main.CharTable[Main.Name_[a]];
				}
				else
				{
					a=7;
				}
			}
			this.button_Name.Text = NameStr;
		}

		private void button_Nickname_Click(object sender, System.EventArgs e)
		{
			// Raised only while the dialog is open and cleared right after, so a later OT-name
			// edit is not routed to the nickname buffer.
			nick = true;
			Form Name = new Name();
			Name.ShowDialog();
			Name.Dispose();
			nick = false;
			// Rebuilds the label from Nickname_ after the dialog has had the chance to change it,
			// stopping at 0xFF as on load.
			NicknameStr = "";
			for (int a = 0; a < 10; a++)
			{
				if (Nickname_[a] != 0xFF)
				{
					NicknameStr += Main.CharTable[Nickname_[a]];
				}
				else
				{
					a=10;
				}
			}
			this.button_Nickname.Text = NicknameStr;
		}

		private void checkBox_Egg_CheckedChanged(object sender, System.EventArgs e)
		{
			// Eggs reuse the friendship box as a step counter. Left moves so the shorter "Steps:"
			// text lines up where "Friendship:" would, at 24 versus 3 pixels.
			if (checkBox_Egg.Checked == true)
			{
				this.label_Egg_Friend.Text = "Steps:";
				this.label_Egg_Friend.Left = 24;
			}
			else
			{
				this.label_Egg_Friend.Text = "Friendship:";
				this.label_Egg_Friend.Left = 3;
			}
		}

		private void CalculateHiddenPower()
		{
			// DoWork is dropped while the combo changes, so any DoWork-guarded code reached from
			// that change does nothing. It is set true at the end, even if it was false before.
			this.DoWork = false;
			// Type index: bit 0 of each IV forms a 6-bit number (HP weight 1, Atk 2, Def 4, Spe 8,
			// SpA 16, SpD 32), scaled by 15/63 with integer division. All IVs odd gives 63*15/63 =
			// 15; all even gives 0.
			this.comboBox_HiddenPower.SelectedIndex = (int)(((((uint)(this.numericUpDown_HPIV.Value)&0x1) + ((uint)(this.numericUpDown_AtkIV.Value)&0x1)*2 + ((uint)(this.numericUpDown_DefIV.Value)&0x1)*4 + ((uint)(this.numericUpDown_SpeIV.Value)&0x1)*8 + ((uint)(this.numericUpDown_SpAIV.Value)&0x1)*16 + ((uint)(this.numericUpDown_SpDIV.Value)&0x1)*32)*15)/63);
			// Power: bit 1 of each IV forms a 6-bit number the same way, scaled by 40/63 and
			// offset by 30, so the range is 30 to 70. All IVs 31 give 63*40/63 + 30 = 70.
			this.label_HiddenPower.Text =
				"Hidden Power: " +
				((((((uint)(this.numericUpDown_HPIV.Value)&0x2)>>1) + (((uint)(this.numericUpDown_AtkIV.Value)&0x2)>>1)*2 + (((uint)(this.numericUpDown_DefIV.Value)&0x2)>>1)*4 + (((uint)(this.numericUpDown_SpeIV.Value)&0x2)>>1)*8 + (((uint)(this.numericUpDown_SpAIV.Value)&0x2)>>1)*16 + (((uint)(this.numericUpDown_SpDIV.Value)&0x2)>>1)*32)*40)/63 + 30);
			this.DoWork = true;
		}

		private void numericUpDown_HPIV_ValueChanged(object sender, System.EventArgs e)
		{
			// Stats first, then hidden power, whose exit turns DoWork on. Stats are only
			// recomputed here once DoWork has already been turned on earlier.
			this.CalculateStats();
			this.CalculateHiddenPower();
		}

		private void numericUpDown_AtkIV_ValueChanged(object sender, System.EventArgs e)
		{
			this.CalculateStats();
			this.CalculateHiddenPower();
		}

		private void numericUpDown_DefIV_ValueChanged(object sender, System.EventArgs e)
		{
			this.CalculateStats();
			this.CalculateHiddenPower();
		}

		private void numericUpDown_SpAIV_ValueChanged(object sender, System.EventArgs e)
		{
			this.CalculateStats();
			this.CalculateHiddenPower();
		}

		private void numericUpDown_SpDIV_ValueChanged(object sender, System.EventArgs e)
		{
			this.CalculateStats();
			this.CalculateHiddenPower();
		}

		private void numericUpDown_SpeIV_ValueChanged(object sender, System.EventArgs e)
		{
			this.CalculateStats();
			this.CalculateHiddenPower();
		}

		/// <summary>
		/// Shared by the IV, experience and level handlers; it reads every input straight from the
		/// controls, so its result depends only on their current values and PID.
		/// </summary>
		private void CalculateStats()
		{
			if (this.DoWork == true)
			{
				// Species index 410 takes its base stats from the Deoxys tables indexed by
				// Main.Version instead of the per-species arrays.
				if (this.comboBox_Pokemon.SelectedIndex == 410)
				{
					this.BaseHP = Main.DeoxysHP[Main.Version];
					this.BaseAttack = Main.DeoxysAttack[Main.Version];
					this.BaseDefense = Main.DeoxysDefense[Main.Version];
					this.BaseSpeed = Main.DeoxysSpeed[Main.Version];
					this.BaseSpecialAttack = Main.DeoxysSpecial_Attack[Main.Version];
					this.BaseSpecialDefense = Main.DeoxysSpecial_Defense[Main.Version];
				}
				else
				{
					this.BaseHP = Main.BaseHP[this.comboBox_Pokemon.SelectedIndex];
					this.BaseAttack = Main.BaseAttack[this.comboBox_Pokemon.SelectedIndex];
					this.BaseDefense = Main.BaseDefense[this.comboBox_Pokemon.SelectedIndex];
					this.BaseSpeed = Main.BaseSpeed[this.comboBox_Pokemon.SelectedIndex];
					this.BaseSpecialAttack = Main.BaseSpecial_Attack[this.comboBox_Pokemon.SelectedIndex];
					this.BaseSpecialDefense = Main.BaseSpecial_Defense[this.comboBox_Pokemon.SelectedIndex];
				}

				// PID % 25 picks one raised stat (×1.1) and one lowered stat (×0.9); cases 0, 6,
				// 12, 18 and 24 change nothing. Example: PID 26 gives case 1, Attack ×1.1 and
				// Defense ×0.9.
				switch (PID % 25)
				{
					case 0: this.AttackMod = 1.0; this.DefenseMod = 1.0; this.Special_AttackMod = 1.0; this.Special_DefenseMod = 1.0; this.SpeedMod = 1.0; break;
					case 1: this.AttackMod = 1.1; this.DefenseMod = 0.9; this.Special_AttackMod = 1.0; this.Special_DefenseMod = 1.0; this.SpeedMod = 1.0; break;
					case 2: this.AttackMod = 1.1; this.DefenseMod = 1.0; this.Special_AttackMod = 1.0; this.Special_DefenseMod = 1.0; this.SpeedMod = 0.9; break;
					case 3: this.AttackMod = 1.1; this.DefenseMod = 1.0; this.Special_AttackMod = 0.9; this.Special_DefenseMod = 1.0; this.SpeedMod = 1.0; break;
					case 4: this.AttackMod = 1.1; this.DefenseMod = 1.0; this.Special_AttackMod = 1.0; this.Special_DefenseMod = 0.9; this.SpeedMod = 1.0; break;
					case 5: this.AttackMod = 0.9; this.DefenseMod = 1.1; this.Special_AttackMod = 1.0; this.Special_DefenseMod = 1.0; this.SpeedMod = 1.0; break;
					case 6: this.AttackMod = 1.0; this.DefenseMod = 1.0; this.Special_AttackMod = 1.0; this.Special_DefenseMod = 1.0; this.SpeedMod = 1.0; break;
					case 7: this.AttackMod = 1.0; this.DefenseMod = 1.1; this.Special_AttackMod = 1.0; this.Special_DefenseMod = 1.0; this.SpeedMod = 0.9; break;
					case 8: this.AttackMod = 1.0; this.DefenseMod = 1.1; this.Special_AttackMod = 0.9; this.Special_DefenseMod = 1.0; this.SpeedMod = 1.0; break;
					case 9: this.AttackMod = 1.0; this.DefenseMod = 1.1; this.Special_AttackMod = 1.0; this.Special_DefenseMod = 0.9; this.SpeedMod = 1.0; break;
					case 10: this.AttackMod = 0.9; this.DefenseMod = 1.0; this.Special_AttackMod = 1.0; this.Special_DefenseMod = 1.0; this.SpeedMod = 1.1; break;
					case 11: this.AttackMod = 1.0; this.DefenseMod = 0.9; this.Special_AttackMod = 1.0; this.Special_DefenseMod = 1.0; this.SpeedMod = 1.1; break;
					case 12: this.AttackMod = 1.0; this.DefenseMod = 1.0; this.Special_AttackMod = 1.0; this.Special_DefenseMod = 1.0; this.SpeedMod = 1.0; break;
					case 13: this.AttackMod = 1.0; this.DefenseMod = 1.0; this.Special_AttackMod = 0.9; this.Special_DefenseMod = 1.0; this.SpeedMod = 1.1; break;
					case 14: this.AttackMod = 1.0; this.DefenseMod = 1.0; this.Special_AttackMod = 1.0; this.Special_DefenseMod = 0.9; this.SpeedMod = 1.1; break;
					case 15: this.AttackMod = 0.9; this.DefenseMod = 1.0; this.Special_AttackMod = 1.1; this.Special_DefenseMod = 1.0; this.SpeedMod = 1.0; break;
					case 16: this.AttackMod = 1.0; this.DefenseMod = 0.9; this.Special_AttackMod = 1.1; this.Special_DefenseMod = 1.0; this.SpeedMod = 1.0; break;
					case 17: this.AttackMod = 1.0; this.DefenseMod = 1.0; this.Special_AttackMod = 1.1; this.Special_DefenseMod = 1.0; this.SpeedMod = 0.9; break;
					case 18: this.AttackMod = 1.0; this.DefenseMod = 1.0; this.Special_AttackMod = 1.0; this.Special_DefenseMod = 1.0; this.SpeedMod = 1.0; break;
					case 19: this.AttackMod = 1.0; this.DefenseMod = 1.0; this.Special_AttackMod = 1.1; this.Special_DefenseMod = 0.9; this.SpeedMod = 1.0; break;
					case 20: this.AttackMod = 0.9; this.DefenseMod = 1.0; this.Special_AttackMod = 1.0; this.Special_DefenseMod = 1.1; this.SpeedMod = 1.0; break;
					case 21: this.AttackMod = 1.0; this.DefenseMod = 0.9; this.Special_AttackMod = 1.0; this.Special_DefenseMod = 1.1; this.SpeedMod = 1.0; break;
					case 22: this.AttackMod = 1.0; this.DefenseMod = 1.0; this.Special_AttackMod = 1.0; this.Special_DefenseMod = 1.1; this.SpeedMod = 0.9; break;
					case 23: this.AttackMod = 1.0; this.DefenseMod = 1.0; this.Special_AttackMod = 0.9; this.Special_DefenseMod = 1.1; this.SpeedMod = 1.0; break;
					case 24: this.AttackMod = 1.0; this.DefenseMod = 1.0; this.Special_AttackMod = 1.0; this.Special_DefenseMod = 1.0; this.SpeedMod = 1.0; break;
				}

				// A base HP of exactly 1 forces HP to 1. Otherwise HP = (IV + 2·base + EV/4 +
				// 100)·level/100 + 10, with the level derived from experience. Example: IV 31,
				// base 100, EV 252, level 50 gives (31+200+63+100)·50/100 + 10 = 207.
				if (this.BaseHP == 1)
					this.HP = 1;
				else
					this.HP = ((uint)this.numericUpDown_HPIV.Value + this.BaseHP * 2 + (uint)this.numericUpDown_HPEV.Value / 4 + 100) * PKM.ExpToLvl((uint)this.numericUpDown_Experience.Value, Main.ExperienceGroup[this.comboBox_Pokemon.SelectedIndex]) / 100 + 10;
				// The other stats use (IV + 2·base + EV/4)·level/100 + 5 in integer math, then the
				// nature multiplier, truncated by the cast. Example: 31, 100, 252 at level 50
				// gives 152, and ×1.1 gives 167.
				this.Atk = (uint)((((uint)this.numericUpDown_AtkIV.Value + this.BaseAttack * 2 + (uint)this.numericUpDown_AtkEV.Value / 4) * PKM.ExpToLvl((uint)this.numericUpDown_Experience.Value, Main.ExperienceGroup[this.comboBox_Pokemon.SelectedIndex]) / 100 + 5) * this.AttackMod);
				this.Def = (uint)((((uint)this.numericUpDown_DefIV.Value + this.BaseDefense * 2 + (uint)this.numericUpDown_DefEV.Value / 4) * PKM.ExpToLvl((uint)this.numericUpDown_Experience.Value, Main.ExperienceGroup[this.comboBox_Pokemon.SelectedIndex]) / 100 + 5) * this.DefenseMod);
				this.Spe = (uint)((((uint)this.numericUpDown_SpeIV.Value + this.BaseSpeed * 2 + (uint)this.numericUpDown_SpeEV.Value / 4) * PKM.ExpToLvl((uint)this.numericUpDown_Experience.Value, Main.ExperienceGroup[this.comboBox_Pokemon.SelectedIndex]) / 100 + 5) * this.SpeedMod);
				this.SpA = (uint)((((uint)this.numericUpDown_SpAIV.Value + this.BaseSpecialAttack * 2 + (uint)this.numericUpDown_SpAEV.Value / 4) * PKM.ExpToLvl((uint)this.numericUpDown_Experience.Value, Main.ExperienceGroup[this.comboBox_Pokemon.SelectedIndex]) / 100 + 5) * this.Special_AttackMod);
				this.SpD = (uint)((((uint)this.numericUpDown_SpDIV.Value + this.BaseSpecialDefense * 2 + (uint)this.numericUpDown_SpDEV.Value / 4) * PKM.ExpToLvl((uint)this.numericUpDown_Experience.Value, Main.ExperienceGroup[this.comboBox_Pokemon.SelectedIndex]) / 100 + 5) * this.Special_DefenseMod);

				// The results only go to the display boxes; nothing here writes them back to the
				// stream.
				this.numericUpDown_HP.Value = this.HP;
				this.numericUpDown_Atk.Value = this.Atk;
				this.numericUpDown_Def.Value = this.Def;
				this.numericUpDown_SpA.Value = this.SpA;
				this.numericUpDown_SpD.Value = this.SpD;
				this.numericUpDown_Spe.Value = this.Spe;
			}
		}

		private void numericUpDown_Experience_ValueChanged(object sender, System.EventArgs e)
		{
			// Each experience group has a cap. A group outside 0–5 leaves MaxExp at 0, which
			// clamps experience to 0.
			uint MaxExp = 0;
			switch (Main.ExperienceGroup[this.comboBox_Pokemon.SelectedIndex])
			{
				case 0: MaxExp = 1000000; break;
				case 1: MaxExp = 600000; break;
				case 2: MaxExp = 1640000; break;
				case 3: MaxExp = 1059860; break;
				case 4: MaxExp = 800000; break;
				case 5: MaxExp = 1250000; break;
			}

			// Example: group 1 with 700000 entered is cut back to 600000. Assigning the value can
			// raise this same event again, which then passes the check.
			if (this.numericUpDown_Experience.Value > MaxExp)
			{
				this.numericUpDown_Experience.Value = MaxExp;
			}
			// With DoWork on, it is dropped while the level box is set so the level handler does
			// not convert back to experience, then restored before the stats are recomputed.
			if (this.DoWork == true)
			{
				this.DoWork = false;
				this.numericUpDown_Level.Value = PKM.ExpToLvl((uint)this.numericUpDown_Experience.Value, Main.ExperienceGroup[this.comboBox_Pokemon.SelectedIndex]);
				this.DoWork = true;
				this.CalculateStats();
			}
			else
			{
				// With DoWork off (during load or a guarded update) only the level follows, and no
				// stats are computed.
				this.numericUpDown_Level.Value = PKM.ExpToLvl((uint)this.numericUpDown_Experience.Value, Main.ExperienceGroup[this.comboBox_Pokemon.SelectedIndex]);
			}
		}

		private void numericUpDown_Level_ValueChanged(object sender, System.EventArgs e)
		{
			// Converts the new level to its starting experience. Because DoWork is off during that
			// assignment, the experience handler only sets the level again and does not come back
			// here. Stats are recomputed once, after the guard is restored.
			if (this.DoWork == true)
			{
				this.DoWork = false;
				this.numericUpDown_Experience.Value = PKM.LvlToExp((uint)this.numericUpDown_Level.Value, Main.ExperienceGroup[this.comboBox_Pokemon.SelectedIndex]);
				this.DoWork = true;
				this.CalculateStats();
			}
		}
	}
}
