namespace RENNOVIA.Services.CrossPromotion
{
	/// <summary>
	/// Cross promotion service; the loaders wait until it has started.
	/// </summary>
	public class CrossManager : GlobalSingletonBehaviour<CrossManager>
	{
		public bool initialized { get; private set; }

		private void Start()
		{
			initialized = !AppSettings.instance.cp.disable;
		}
	}
}
