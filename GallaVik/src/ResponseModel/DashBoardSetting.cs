/*
 * Per-site dashboard settings that list, for each role name, the dashboard item names that role
 * shows.
 */
using System.Collections.Generic;

namespace GallaVik.ResponseModel
{
    public class DashBoardSetting
    {
        public string SiteName { get; set; }
        public List<RoleMenu> RoleMenus { get; set; }
    }

    public class RoleMenu
    {
        public string RoleName { get; set; }
        public List<string> DashboardItems { get; set; }
    }
}
