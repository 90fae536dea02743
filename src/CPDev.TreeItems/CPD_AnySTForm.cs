/*
 * Property dialog hosting an ST editor control. The constructor applies the user's highlight set
 * and comment syntax options from the configuration. MoveDataToWindow loads the item's PhysCodeKbd
 * text into the editor, and StoreDataFromWindow writes the edited text back. Both do so only when
 * Item is an STIdentificator.
 */
using System;
using System.Windows.Forms;
using CPDev.STComp04;
using AxSTCPD_Edit;

namespace CPDev.TreeItems
{
	/// <summary>
	/// Implements a form containing an ST code editing window
	/// </summary>
	public partial class CPD_AnySTForm : CPD_DefaultPropPage
	{
		public CPD_AnySTForm()
		{
			InitializeComponent();
			
			//2014-12-17 load IDE configuration settings for ST editor
			STCodeDeclare.HighlightSet = ConfigManager.ConfigManager.DefaultUsr.ReadConfigString("Global.STHighLightSet", "$00002080, clNone, 1, 0, 0|clGreen, clNone, 0, 1, 0|clOlive, $00F0F0F0, 0, 0, 0|$00F0F0F0, $00AA0D04, 0, 0, 0|clNone, clNone, 0, 0, 0|$0000AFAF, clWhite, 0, 0, 0|$1040A0, clSilver, 0, 0, 0|clBlue, clNone, 1, 0, 0|clNavy, clNone, 0, 0, 0|$00004000, clAqua, 0, 0, 0|clSilver, clBlack, 0, 0, 0|clGray, $00D0D0D0, 0, 0, 0|clYellow, clTeal, 0, 0, 0|clGray, clYellow, 0, 0, 0|clNone, clNone, 0, 0, 0");
			
			int parserparams = 0;
			// Bit 1 enables C++ comments and bit 2 nested comments, both on by default; with both
			// enabled the options value is 3.
			if (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.AllowUseCppCommentsInST", 1) != 0) parserparams |= 1;
			
			if (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.AllowUseNestedComments", 1) != 0) parserparams |= 2;
			
			STCodeDeclare.DisplaySTSyntaxOptions = (STCPD_Edit.TxSTSyntaxOptions)parserparams;
		}
		
		public override void LoadLanguageStrings()
		{
			base.LoadLanguageStrings();
			this.Text = CPDevShared.CPD_PropPageTitle;
			label1.Text = CPDevShared.CPD_STDeclaration;
		}
		public override void MoveDataToWindow()
		{
			STIdentificator myItem = Item as STIdentificator;
			// When Item is not an STIdentificator, the base call is skipped as well.
			if (myItem == null) return;
			STCodeDeclare.ShowText = myItem.PhysCodeKbd;
			base.MoveDataToWindow();
		}
		
		public override void StoreDataFromWindow()
		{
			STIdentificator myItem = Item as STIdentificator;
			if (myItem == null) return;
			myItem.PhysCodeKbd = STCodeDeclare.ShowText;
			base.StoreDataFromWindow();
		}
		
		void CPD_AnySTForm_Load(object sender, EventArgs e)
		{
			LoadLanguageStrings();
		}
		
		public override void HideForMDIChild()
		{
			base.HideForMDIChild();
			label1.Visible = false;
			// When the dialog is embedded, the label is hidden and the editor fills the whole
			// area.
			STCodeDeclare.Dock = DockStyle.Fill;
		}
		
		public void SetCurrentLine(int x, int y, System.Drawing.Color color)
		{
			// The coordinates and line color are set before Focus so that the editor takes focus
			// already showing that line.
			STCodeDeclare.XCoord = x;
			STCodeDeclare.YCoord = y;
			STCodeDeclare.CurrentLineColor = color;
			
			STCodeDeclare.Focus();
		}
	}
}
