/*
 * Reads the shop's XML order exports: each file holds an Orders root, and the orders of all files
 * are returned in file order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace SelteFen.API.StratoXML
{
    public static class StratoDAL
    {
        /// <summary>
        /// A file that is no order export throws, and no order is returned then.
        /// </summary>
        public static List<Order> ReadXML(string[] pFiles, IProgress<string> pProgress)
        {
            var vOrders = new List<Order>();
            var vSerializer = new XmlSerializer(typeof(Orders));

            foreach (var vFile in pFiles)
            {
                using (var vStream = File.OpenRead(vFile))
                {
                    var vFileOrders = (Orders)vSerializer.Deserialize(vStream);
                    if (vFileOrders?.Order != null)
                    {
                        vOrders.AddRange(vFileOrders.Order);
                    }

                    pProgress?.Report($"{Path.GetFileName(vFile)}: {vFileOrders?.Order?.Count ?? 0} Bestellungen eingelesen");
                }
            }

            return vOrders;
        }
    }
}
