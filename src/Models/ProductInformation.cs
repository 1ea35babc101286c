/*
 * Splits one pipe-delimited description into eight string fields by position. If the text does not
 * yield exactly eight segments, it falls back to empty strings for every field.
 */
using System;
using System.Web;

namespace MireTec.Models
{
    public class ProductInformation
    {
        public string GiongLua { set; get; }
        public string VungTrong { set; get; }
        public string DoAm { set; get; }
        public string TiLeTam { set; get; }
        public string BaoBi { set; get; }
        public string TachMau { set; get; }
        public string GiaBan { set; get; }

        public string DacTinh { set; get; }

        public ProductInformation(string description)
        {
            // Null is treated as empty text. Splitting an empty string yields one segment, so that
            // case ends in the all-empty branch.
            if (description == null) description = "";
            var arr = description.Split('|');

            // Only an exact count of eight fills the fields, for example "a|b|c|d|e|f|g|h" with
            // seven pipes; six or eight pipes leave every field empty rather than partly filled.
            if (arr.Length == 8)
            {
                this.GiongLua = arr[0] == null ? "" : arr[0];
                this.VungTrong = arr[1] == null ? "" : arr[1];
                this.DoAm = arr[2] == null ? "" : arr[2];
                this.TiLeTam = arr[3] == null ? "" : arr[3];
                this.BaoBi = arr[4] == null ? "" : arr[4];
                this.TachMau = arr[5] == null ? "" : arr[5];
                this.GiaBan = arr[6] == null ? "" : arr[6];
                this.DacTinh = arr[7] == null ? "" : arr[7];
            }
            else
            {
                this.GiongLua = "";
                this.VungTrong = "";
                this.DoAm = "";
                this.TiLeTam = "";
                this.BaoBi = "";
                this.TachMau = "";
                this.GiaBan = "";
                this.DacTinh = "";
            }
        }
    }
}
