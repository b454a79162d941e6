/*
 * Command-line demo that searches for args[0] and prints one line per hit.
 */
using System;
using System.Collections.Generic;

namespace GalroLix.Serch.LaoDiaoWang.Example
{
    public class Program
    {
        /// <summary>
        /// 搜索 args[0]，每个结果打印一行：标题，然后是子链接
        /// </summary>
        public static void Main(string[] args)
        {
            GetSerchInfo serchInfo = new GetSerchInfo();
            foreach (List<string> hit in serchInfo.GetSerch(args[0]))
            {
                // hit[0] is the title and hit[1] is the link expanded by GetChildUrl, all joined
                // with spaces.
                Console.WriteLine(hit[0] + " " + string.Join(" ", serchInfo.GetChildUrl(hit[1])));
            }
        }
    }
}
