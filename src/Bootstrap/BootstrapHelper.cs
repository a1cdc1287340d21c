/*
 * Declares an empty serializable internal class with a constructor that does nothing.
 */
namespace Bootstrap
{
	[System.Serializable]
	internal class BootstrapHelper
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public BootstrapHelper()
		{
		}
	}
}
