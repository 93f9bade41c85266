/*
 * Wraps a list of GetInfoLog entries in its only field, log.
 */
using System.Collections.Generic;

namespace IModelDataHandle.ResponseModel
{
	public class GetInfoData
	{
		public List<GetInfoLog> log;
	}
}
