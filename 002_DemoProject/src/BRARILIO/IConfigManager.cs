/*
 * Declares a contract that exposes string app settings and a getter for an integer maximum number.
 */
using System.Collections.Generic;

namespace BRARILIO
{
	public interface IConfigManager
	{
		Dictionary<string, string> AppSetting { get; }
		int GetAppSettingMaxNumber();
	}
}
