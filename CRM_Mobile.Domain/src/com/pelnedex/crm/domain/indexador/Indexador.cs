/*
 * Declares a class with no data, holding only a parameterless constructor.
 */
namespace com.pelnedex.crm.domain.indexador
{
	public class Indexador
	{
		public Indexador()
		{
		}
	}
}
