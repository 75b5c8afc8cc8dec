/*
 * Lists the before and after points of save, delete, audit and cancel-audit, plus after
 * ship-confirm and upload.
 */
namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    public enum APIMsgType
    {
        //操作前
        Save_Before,
        Save_After,
        Delete_Before,
        Delete_After,
        Audit_Before,
        Audit_After,
        CancelAudit_Before,
        CancelAudit_After,
        ShipConfirm_After,
        Upload_After

    }
}
