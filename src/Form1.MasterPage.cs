/*
 * Deletes a master page through the late-bound hwp object, with message box mode changes around
 * the calls.
 */
using System.Windows.Forms;

namespace hwp_merge
{
    public partial class Form1 : Form
    {
        private void delete_masterpage(dynamic hwp)
        {
            hwp.SetMessageBoxMode(0x10001);
            // Defaults are loaded first so the three fields set next override them before Execute
            // uses this parameter set.
            hwp.HAction.GetDefault("MasterPage", hwp.HParameterSet.HMasterPage.HSet);
            hwp.HParameterSet.HMasterPage.Duplicate = 0;
            hwp.HParameterSet.HMasterPage.Front = 0;
            hwp.HParameterSet.HMasterPage.Type = 0;
            hwp.HAction.Execute("MasterPage", hwp.HParameterSet.HMasterPage.HSet);
            hwp.HAction.Run("DeleteDocumentMasterPage");
            hwp.SetMessageBoxMode(0xF0000);
        }
    }
}
