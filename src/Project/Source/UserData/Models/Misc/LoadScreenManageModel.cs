/*
 * Carries the screen switch flag, the screen name, the back page, the season and the stage.
 */
using Models;

namespace Models
{
	public class LoadScreenManageModel
	{
		public LoadScreenManageModel()
		{

		}

		public bool screenswichflg { get; set; }
		public string screenname { get; set; }
		public string backpage { get; set; }
		public int season { get; set; }
		public int stage { get; set; }
	}
}
