using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace GalroLix.Serch.LaoDiaoWang
{
    public class GetSerchInfo
    {

        public string SerchAddress { get; set; }

        public string Method { get; set; }

        /// <summary>
        /// Used both to turn the keyword into bytes for URL encoding and to decode the page text.
        /// </summary>
        private Encoding SerchEncoding = Encoding.GetEncoding("Utf-8");


        public GetSerchInfo()
        {
            // GetSerch fills the single {0} placeholder with the encoded keyword through
            // string.Format.
            this.SerchAddress = "http://www.bestxl.com/search.php?act=result&limit=1&bound=content&keyword={0}&sort_id=0&local=-1&field=title&node_id=0&external=google#content";
            this.Method = "GET";
        }

        /// <summary>
        /// 搜索
        /// </summary>
        public List<List<string>> GetSerch(string serchInfo)
        {
            List<List<string>> hits = new List<List<string>>();
            HttpWebRequest request = WebRequest.Create(string.Format(this.SerchAddress, HttpUtility.UrlEncode(this.SerchEncoding.GetBytes(serchInfo)))) as HttpWebRequest;
            request.Method = this.Method;
            using WebResponse response = request.GetResponse();
            using StreamReader reader = new StreamReader(response.GetResponseStream(), this.SerchEncoding);
            string serchData = reader.ReadToEnd();
            serchData = Regex.Replace(serchData, "<span class=\"keyword\">", "");
            serchData = Regex.Replace(serchData, "</span>", "");
            serchData = Regex.Replace(serchData, "<span style=\".*?\">", "");
            // Only the first tbody is kept; if there is none the value is empty and no hits are
            // returned.
            serchData = Regex.Match(serchData, @"(?<=<tbody>).*?(?=</tbody>)", RegexOptions.Singleline).Value;
            MatchCollection hashCollection = Regex.Matches(serchData, "(?<=<a href=\"show\\.php\\?hash=).*?(?=\")");
            MatchCollection linkNameCollection = Regex.Matches(serchData, "(?<=target=\"_blank\">)\\s.*?(?=</a>)", RegexOptions.Singleline);

            // Each hash is paired with the name at the same position i.
            for (int i = 0; i < hashCollection.Count; i++)
            {
                List<string> hit = new List<string>();
                int index = this.GetBtIndex(hashCollection[i].Value.Trim().ToUpper());
                if (index < 0)
                {
                    continue;
                }
                hit.Add(linkNameCollection[i].Value.Trim());
                hit.Add("bt://" + hashCollection[i].Value.ToUpper().Trim() + "/" + index);
                hits.Add(hit);
            }
            return hits;
        }

        /// <summary>
        /// Returns a one-item list holding the given URL unchanged.
        /// </summary>
        public List<string> GetChildUrl(string strUrl)
        {
            List<string> childUrls = new List<string>();
            childUrls.Add(strUrl);
            return childUrls;
        }

        private int GetBtIndex(string hash)
        {
            HttpWebRequest request = WebRequest.Create("http://i.vod.xunlei.com/req_subBT/info_hash/" + hash + "/req_num/200/req_offset/0?cache=1338922126835&jsonp=XL_CLOUD_FX_INSTANCEqueryFileListBack") as HttpWebRequest;
            using WebResponse response = request.GetResponse();
            string strBody = new StreamReader(response.GetResponseStream()).ReadToEnd();
            // Takes the first "index" value in the reply; a reply without one gives -1, and GetSerch skips that hash.
            Match indexMatch = Regex.Match(strBody, "(?<={\"index\": ).*?(?=,)");
            // Int32.Parse throws if the captured text is not an integer.
            return indexMatch.Success ? Int32.Parse(indexMatch.Value) : -1;
        }
    }
}
