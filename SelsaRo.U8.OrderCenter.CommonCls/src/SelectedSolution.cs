/*
 * Holds one shared instance through Instance, so every reader sees the same Name, which stays null
 * until it is set.
 */
namespace SelsaRo.U8.OrderCenter.CommonCls
{
    /// <summary>
    /// 当前选中的查询方案（列表打开时按此方案查询）
    /// </summary>
    public class SelectedSolution
    {
        public static SelectedSolution Instance { get; } = new SelectedSolution();

        /// <summary>
        /// 方案名称
        /// </summary>
        public string Name { get; set; }
    }
}
