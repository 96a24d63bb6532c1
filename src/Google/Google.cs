/*
 * Deserialization shape for profile JSON. The downloader reads only image.url.
 */
using UnityEngine;

namespace Google {
	public class Image{
		public string url;
		
	} 
	public class Person{
		public string id;
		public string displayName;
		public Image image;
		public string email;
	}
}
