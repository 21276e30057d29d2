// Stand-in for the in-app purchase plug-in: the store interface's product information.
public interface IStore
{
	public class PublicProductInfo
	{
		public string id;
		public string title;
		public string price;

		public PublicProductInfo(string _id, string _title, string _price)
		{
			id = _id;
			title = _title;
			price = _price;
		}
	}
}
