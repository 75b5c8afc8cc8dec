
/*
 * Handles completed events and takes no action, whether or not the event succeeded.
 */
namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    public class TradeUnEffectiveListener : IListener
    {
		#region IListener 成员

		public void ActionCompleted( IEvent e )
		{
			if ( e.EventSuccessd )
			{
				return;
			}
		}

		#endregion
	}
}
