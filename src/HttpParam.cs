/*
 * Builds the request addresses of the courseware server: each method appends a path and query to
 * ServerUrl, which is read from the local config on every call, so a changed setting takes effect
 * for the next request without a restart.
 */
using DalviTraTools;

namespace DalviTra
{
    /// <summary>
    /// 接口地址: the server's base address is the setting "ServerUrl".
    /// </summary>
    public static class HttpParam
    {
        /// <summary>
        /// Used when no ServerUrl is saved or the saved one is empty; it already ends with a slash,
        /// like every value ServerUrl returns.
        /// </summary>
        public const string DefaultServerUrl = "http://localhost:5080/";

        public static string ServerUrl
        {
            get
            {
                string url = ConfigParam.Get<string>("ServerUrl");
                return string.IsNullOrEmpty(url) ? DefaultServerUrl : url.TrimEnd('/') + "/";
            }
        }

        /// <summary>
        /// 筛选标签
        /// </summary>
        public static string GetTagsList()
        {
            return ServerUrl + "api/courseware/tags";
        }

        /// <summary>
        /// 教材版本列表
        /// </summary>
        public static string GetCoursewareLibEditionsList(int subject_id, int period_id, int grade_id, int volume_id)
        {
            // The ids are appended as plain integers, which need no escaping in a query string.
            return ServerUrl + "api/courseware/editions?subject_id=" + subject_id + "&period_id=" + period_id + "&grade_id=" + grade_id + "&volume_id=" + volume_id;
        }

        /// <summary>
        /// 目录列表; withCourseware also asks for each catalog's page of courseware.
        /// </summary>
        public static string GetCoursewareLibCatalogList(bool withCourseware, int edition_id, int grade_id, int subject_id, int volume, int page_no, int page_size)
        {
            // bool.ToString gives "True" or "False", so ToLower makes the query value true or
            // false.
            return ServerUrl + "api/courseware/catalogs?with_courseware=" + withCourseware.ToString().ToLower() + "&edition_id=" + edition_id + "&grade_id=" + grade_id
                + "&subject_id=" + subject_id + "&volume=" + volume + "&page_no=" + page_no + "&page_size=" + page_size;
        }

        /// <summary>
        /// 一个目录的课件(分页,从0开始)
        /// </summary>
        public static string GetCoursewareLibListByCatalogId(int catalog_id, int subject_id, int page_no, int page_size)
        {
            // page_no counts from 0, so with page_size 20 the second page is page_no=1, covering
            // items 20 to 39.
            return ServerUrl + "api/courseware/list?catalog_id=" + catalog_id + "&subject_id=" + subject_id + "&page_no=" + page_no + "&page_size=" + page_size;
        }

        /// <summary>
        /// 课件预览页
        /// </summary>
        public static string GetCoursewarePreviewPage(int courseware_id)
        {
            // Not under api/: this address is an HTML page that the preview control loads in its
            // browser, not a JSON reply.
            return ServerUrl + "courseware/preview?courseware_id=" + courseware_id;
        }

        /// <summary>
        /// 登录用户资料
        /// </summary>
        public static string GetUserInfo()
        {
            // Posted once at start-up by App; the data of a successful reply becomes
            // UserInfo.User.
            return ServerUrl + "api/user/info";
        }
    }
}
