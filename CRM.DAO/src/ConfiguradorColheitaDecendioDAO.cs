/*
 * Reads and deletes harvest ten-day-period configurations. Three of the list queries take the
 * business group from Contexto.Instance.IDGrupoEmpresarial instead of a parameter, so their
 * results depend on the current context. Those same three add a computed DECENDIOJAUTILIZADO
 * column that marks rows already referenced by COLHEITADECENDIO. The single read by ID goes
 * through the base class's GetGeneric, and the bulk delete runs raw SQL on the DAO's
 * TransactionDB.
 */
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ConfiguradorColheitaDecendioDAO : AbstractDAO<ConfiguradorColheitaDecendio>
    {
        public ConfiguradorColheitaDecendioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        private void PreparaSQLGet(long ID, ISQLQuery oSQL, string campoWhere = "C.IDCONFIGURADORCOLHEITADECENDIO")
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("C")}
                               FROM CONFIGURADORCOLHEITADECENDIO C
                              WHERE {campoWhere} = @ID ORDER BY C.IDCONFIGURADORCOLHEITADECENDIO DESC";
            oSQL.ParamByName["ID"] = ID;
        }

        /// <summary>
        /// Filters on the configurador's own ID column with no business-group filter, so the result
        /// is not limited to the current group.
        /// </summary>
        public List<ConfiguradorColheitaDecendio> GetListByIDConfiguradorColheitaDecendio(long IDConfiguradorColheitaDecendio)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("C")}
                               FROM CONFIGURADORCOLHEITADECENDIO C
                              WHERE IDCONFIGURADORCOLHEITADECENDIO = @ID ";
                oSQL.ParamByName["ID"] = IDConfiguradorColheitaDecendio;

                return oSQL.Open<ConfiguradorColheitaDecendio>();
            }
        }

        public List<ConfiguradorColheitaDecendio> GetListConfiguradorColheitaDecendio()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // DECENDIOJAUTILIZADO is 1 when any COLHEITADECENDIO row points at this
                // configurador and 0 otherwise. For example, ID 8 referenced by two harvests gives
                // 1, and an unreferenced ID gives 0.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("CCD")},
                                CASE 
                                    WHEN CCD.IDCONFIGURADORCOLHEITADECENDIO IN (SELECT IDCONFIGURADORCOLHEITADECENDIO FROM COLHEITADECENDIO) THEN 1
                                    ELSE 0
                                END AS DECENDIOJAUTILIZADO
                               FROM CONFIGURADORCOLHEITADECENDIO CCD
                              WHERE IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL 
                            ORDER BY CCD.IDCONFIGURADORCOLHEITADECENDIO DESC";
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;

                return oSQL.Open<ConfiguradorColheitaDecendio>();
            }
        }

        /// <summary>
        /// Limits the group's configurators to one crop by joining
        /// CONFIGURADORCULTURACOLHEITADECENDIO. Both the crop and the group are checked on the
        /// joined table, not on CCD, so only configurators with a matching parent row appear.
        /// </summary>
        public List<ConfiguradorColheitaDecendio> GetListConfiguradorColheitaDecendioPorCultura(long IDCultura)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("CCD")},
                                CASE 
                                    WHEN CCD.IDCONFIGURADORCOLHEITADECENDIO IN (SELECT IDCONFIGURADORCOLHEITADECENDIO FROM COLHEITADECENDIO) THEN 1
                                    ELSE 0
                                END AS DECENDIOJAUTILIZADO
                               FROM CONFIGURADORCOLHEITADECENDIO CCD
                               INNER JOIN CONFIGURADORCULTURACOLHEITADECENDIO CCCD ON CCCD.IDCONFIGURADORCULTURACOLHEITADECENDIO = CCD.IDCONFIGURADORCULTURACOLHEITADECENDIO AND CCCD.IDCULTURA = @IDCULTURA
                              WHERE CCCD.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                            ORDER BY CCD.IDCONFIGURADORCOLHEITADECENDIO DESC";

                oSQL.ParamByName["IDCULTURA"] = IDCultura;
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;

                return oSQL.Open<ConfiguradorColheitaDecendio>();
            }
        }

        /// <summary>
        /// A single-row read by ID goes through the base class instead of a hand-written query.
        /// </summary>
        public ConfiguradorColheitaDecendio GetConfiguradorColheitaDecendioGeneric(long IDConfiguradorColheitaDecendio)
        {
            return GetGeneric(IDConfiguradorColheitaDecendio);
        }

        /// <summary>
        /// Same shape as the group-wide list, but also restricted to one
        /// CONFIGURADORCULTURACOLHEITADECENDIO parent, ordered highest ID first.
        /// </summary>
        public List<ConfiguradorColheitaDecendio> GetListPorConfiguradorCulturaColheitaDecendio(long IdConfiguradorCulturaColheitaDecendio)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("CPD")},
                                CASE 
                                    WHEN CPD.IDCONFIGURADORCOLHEITADECENDIO IN (SELECT IDCONFIGURADORCOLHEITADECENDIO FROM COLHEITADECENDIO) THEN 1
                                    ELSE 0
                                END AS DECENDIOJAUTILIZADO
                               FROM CONFIGURADORCOLHEITADECENDIO CPD
                              WHERE IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL AND IDCONFIGURADORCULTURACOLHEITADECENDIO = @IDCONFIGURADORCULTURACOLHEITADECENDIO
                            ORDER BY CPD.IDCONFIGURADORCOLHEITADECENDIO DESC";
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                oSQL.ParamByName["IDCONFIGURADORCULTURACOLHEITADECENDIO"] = IdConfiguradorCulturaColheitaDecendio;

                return oSQL.Open<ConfiguradorColheitaDecendio>();
            }
        }

        /// <summary>
        /// Deletes every child row of one culture configuration in a single statement. The
        /// DECENDIOJAUTILIZADO flag computed by the reads is not checked here, and neither is the
        /// business group.
        /// </summary>
        public void RemoverPorConfiguradorCulturaColheitaDecendio(long IdConfiguradorCulturaColheitaDecendio)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"DELETE FROM CONFIGURADORCOLHEITADECENDIO WHERE IDCONFIGURADORCULTURACOLHEITADECENDIO = @IDCONFIGURADORCULTURACOLHEITADECENDIO;";
                oSQL.ParamByName["IDCONFIGURADORCULTURACOLHEITADECENDIO"] = IdConfiguradorCulturaColheitaDecendio;

                // ExecSQL runs the DELETE; a parent ID with no children deletes nothing.
                oSQL.ExecSQL();
            }
        }
    }
}
