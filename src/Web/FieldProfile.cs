/*
 * Serializable field profile that adds a Sort string, empty by default.
 */
using System;

using DORLERO.Core.Web;

namespace DORLERO.Web
{
    [Serializable]
	public class FieldProfile: FieldProfileBase {
		public string Sort = string.Empty;
		
		public FieldProfile(){
		}
	}
}
