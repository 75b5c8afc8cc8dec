using System.Windows.Forms;

using SelsaRo.U8.OrderCenter.Portal;
using Newtonsoft.Json;
namespace SelsaRo.U8.OrderCenter.Portal
{
    public partial class FrmExpressTrack : DevExpress.XtraEditors.XtraForm
    {
  
    }
}
