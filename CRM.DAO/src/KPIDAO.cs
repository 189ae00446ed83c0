/*
 * Maintains KPI rows, each linking an IDKPI to a widget configurator through the surrogate key
 * IDKPIPK. The class lists those links, checks whether a given IDKPI sits on a configurator, and
 * removes a link by first looking up its IDKPIPK. It also lists the KPIs reachable from the access
 * profiles of Contexto's current user and IDFilial. Every query selects the same three columns and
 * runs on the constructor's transaction.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CRM.DAO.dao
{
    public class KPIDAO : AbstractDAO<KPI>
    {
        public KPIDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) :
            base(TransactionDB, Controller) { }

        public void Salvar(KPI KPI) { base.SaveChanges(KPI); }


        /// <summary>
        /// The default of -1 means no filter, so every KPI row is listed; any other value limits
        /// the list to that configurator.
        /// </summary>
        public List<KPI> GetByList(long IDConfiguradorDeWidgetsKPI = -1)
        {
            var where = "";

            if (IDConfiguradorDeWidgetsKPI != -1)
                where = string.Format(" WHERE IDCONFIGURADORDEWIDGETSKPI = {0}", IDConfiguradorDeWidgetsKPI);

            using (var oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB))
            {
                oSQL.SQL = @"SELECT IDKPIPK, IDKPI, IDCONFIGURADORDEWIDGETSKPI FROM KPI" + where;

                return oSQL.Open<KPI>();
            }
        }

        /// <summary>
        /// True when at least one KPI row pairs this IDKPI with the given configurator, otherwise
        /// false.
        /// </summary>
        public Boolean UsarWidget(int IDKPI, long IDConfiguradorDeWidgetsKPI)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB))
            {
                oSQL.SQL = string.Format(@"SELECT IDKPIPK, IDKPI, IDCONFIGURADORDEWIDGETSKPI FROM KPI
                            WHERE IDKPI = {0} AND IDCONFIGURADORDEWIDGETSKPI = {1}", IDKPI, IDConfiguradorDeWidgetsKPI);

                return (oSQL.Open<KPI>().Count > 0);
            }
        }

        public void RemoverPorIDKPIEIDConfiguradorDeWidgetsKPI(long IDKPI, long IDConfiguradorDeWidgetsKPI)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB))
            {
                // The value -1 marks that no link was found. Remove is called with the found
                // IDKPIPK only when the lookup returned a row, so an unknown pair removes nothing.
                long IDKPIPK = -1;

                oSQL.SQL = @"SELECT IDKPIPK FROM KPI
                            WHERE IDKPI = @IDKPI AND IDCONFIGURADORDEWIDGETSKPI = @IDCONFIGURADORDEWIDGETSKPI";
                oSQL.ParamByName["IDKPI"] = IDKPI;
                oSQL.ParamByName["IDCONFIGURADORDEWIDGETSKPI"] = IDConfiguradorDeWidgetsKPI;

                IDKPIPK = oSQL.Open<KPI>().FirstOrDefault() == null ? -1 : oSQL.Open<KPI>().FirstOrDefault().IDKPIPK;

                if (IDKPIPK != -1)
                    base.Remove(IDKPIPK);
            }
        }

        /// <summary>
        /// The join chain KPI → CONFIGURADORDEWIDGETSKPI → CONFIGURADORDEWIDGETS yields each KPI's
        /// access profile. A KPI is kept when that profile is among those assigned in
        /// PERFILUSUARIOFILIALWEB to Contexto.Instance.IDUsuario at Contexto.Instance.IDFilial with
        /// AMBIENTE 'M'.
        /// </summary>
        public List<KPI> GetKPisDoPerfilDeAcessoDoUsuario()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB))
            {
                oSQL.SQL = string.Format(@"SELECT KPI.IDKPIPK, KPI.IDKPI, KPI.IDCONFIGURADORDEWIDGETSKPI FROM KPI 
                            INNER JOIN CONFIGURADORDEWIDGETSKPI CWKPI ON KPI.IDCONFIGURADORDEWIDGETSKPI = CWKPI.IDCONFIGURADORDEWIDGETSKPI 
                            INNER JOIN CONFIGURADORDEWIDGETS CW ON CW.IDCONFIGURADORDEWIDGETS = CWKPI.IDCONFIGURADORDEWIDGETS 
                            WHERE CW.IDPERFILACESSOWEB IN 
                            ( 
	                            SELECT PUFW.IDPERFILACESSOWEB FROM PERFILUSUARIOFILIALWEB PUFW 
	                            INNER JOIN PERFILACESSOWEB PAW ON PAW.IDPERFILACESSOWEB = PUFW.IDPERFILACESSOWEB 
	                            INNER JOIN USUARIO U ON U.IDUSUARIO = PUFW.IDUSUARIO 
	                            WHERE PUFW.IDUSUARIO={0} AND PUFW.IDFILIAL = {1} AND AMBIENTE='M' 
                            )", Contexto.Instance.IDUsuario, Contexto.Instance.IDFilial);

                return oSQL.Open<KPI>();
            }
        }
    }
}
