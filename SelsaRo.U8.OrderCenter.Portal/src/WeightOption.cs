/*
 * Keeps seven scale settings as strings and loads or stores them from three places.
 * GetPortParaFromDB reads them from the accInformation and KC_Ascii_Config tables through
 * PubFuncYH. GetPortParaFromU8 reads them through RegistryHelper's registry method. GetFromFile
 * and SaveToFile pass this object to RegistryHelper's file methods.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace SelsaRo.U8.OrderCenter.Portal
{
    /// <summary>
    /// 电子秤参数结构
    /// </summary>
    class WeightOption
    {
        public string port { get; set; }
        public string portag { get; set; }
        public string sSigle { get; set; }
        public string sBegin { get; set; }
        public string sLength { get; set; }
        public string sReadDir { get; set; }
        public string sOtherSigle { get; set; }

        /// <summary>
        /// Always returns true; a failure in RegistryHelper reaches the caller only as an
        /// exception.
        /// </summary>
        public bool SaveToFile()
        {
            RegistryHelper rh = new RegistryHelper();

            rh.SetWeightOptionToFile(this);
            return true;

           
        }

        /// <summary>
        /// Returns whatever GetWeightOptionFromFile reports, with this object passed in.
        /// </summary>
        public bool GetFromFile()
        {
            RegistryHelper rh = new RegistryHelper();
            return rh.GetWeightOptionFromFile(this);
        }


        /// <summary>
        /// Sends both SELECT statements as one batch and expects two result tables back. Any
        /// setting the query does not return keeps its current value. An exception shows a message
        /// box and logs an error, and properties set before the failure stay set.
        /// </summary>
        public void GetPortParaFromDB()
        {
            try
            {
                string url = PubFuncYH.GetUrl("/common/queryall");
                // The second query's subquery uses top 1, so the comparison gets one cabbreviation
                // even when several iSigle rows exist.
                string sql = @" select cname,cvalue from accInformation where csysid = 'kc' and cname in ('port','portag','iSigle','iBegin','iLength','sReadDir');
                                 select  cbinary,cdecimal ,csixteen from KC_Ascii_Config where cabbreviation =(select top 1 cvalue from accinformation where csysid = 'KC' and cname ='iSigle')";


                System.Data.DataSet dset = PubFuncYH.GetDSBySql(url, sql);
                // A null or empty result ends the method quietly and leaves every property
                // unchanged.
                if (dset == null)
                    return;
                if (dset.Tables.Count == 0)
                    return;

                System.Data.DataTable dt_inf = dset.Tables[0];
                System.Data.DataTable dt_AscII = dset.Tables[1];

                string cname = "";
                string cvalue = "";
                for (int i = 0; i < dt_inf.Rows.Count; i++)
                {
                    cname = dt_inf.Rows[i]["cname"].ToString();
                    cvalue = dt_inf.Rows[i]["cvalue"].ToString();
                    // The database names iSigle, iBegin and iLength fill sSigle, sBegin and
                    // sLength. Any other name is ignored, and if a name repeats, the last row's
                    // value wins.
                    switch (cname)
                    {
                        case "port":
                            this.port = cvalue;
                            break;
                        case "portag":
                            this.portag = cvalue;
                            break;
                        case "iSigle":
                            this.sSigle = cvalue;
                            break;
                        case "iBegin":
                            this.sBegin = cvalue;
                            break;
                        case "iLength":
                            this.sLength = cvalue;
                            break;
                        case "sReadDir":
                            this.sReadDir = cvalue;
                            break;
                    }
                }

                // Only cdecimal from the first ASCII row is kept. When there is no row,
                // sOtherSigle is set to empty, which clears a value left by an earlier load.
                if (dt_AscII.Rows.Count > 0)
                {
                    this.sOtherSigle = dt_AscII.Rows[0]["cdecimal"].ToString();
                }
                else
                {
                    this.sOtherSigle = "";
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show("获取参数失败" + ex.Message);
                // The logger is created inside the catch block and named after WeightOption.
                Type type = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
                log4net.ILog logger = log4net.LogManager.GetLogger(type);
                logger.Error("获取参数失败", ex);
            }

           
          
        }

        /// <summary>
        /// Unlike GetFromFile, this ignores anything the registry read reports and returns nothing.
        /// </summary>
        public void GetPortParaFromU8()
        {
            RegistryHelper rh = new RegistryHelper();
            rh.GetWeightOptionFromReg(this);

           
        }
    }


}
