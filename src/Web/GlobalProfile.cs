/*
 * Serializable global profile that adds nothing to GlobalProfileBase's members.
 */
using System;

using DORLERO.Core.Web;

namespace DORLERO.Web
{
    [Serializable]
	public class GlobalProfile: GlobalProfileBase {
		public GlobalProfile(){
		}
	}
}
