// Stands in for the Unity engine: WWWForm. The scripts fill one in but send none, so no field is kept.
namespace UnityEngine
{
	public class WWWForm
	{
		public void AddField(string fieldName, string value) { }
	}
}
