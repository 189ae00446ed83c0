/*
 * Lists and deletes the entries of CONFIGURADORPLANTIODECENDIO, building each SQL statement inline
 * on a query opened on the DAO's TransactionDB and mapping every returned row. Three list methods
 * scope their results to Contexto.Instance.IDGrupoEmpresarial. They also add a computed
 * DECENDIOJAUTILIZADO column: it is 1 when the entry's ID appears in PLANTIODECENDIO and 0
 * otherwise, and rows come newest ID first. Entries hang under a parent
 * CONFIGURADORCULTURAPLANTIODECENDIO row, which both the per-parent listing and the bulk delete
 * key on. A single entry by key comes from the base class's GetGeneric.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class ConfiguradorPlantioDecendioDAO : AbstractDAO<ConfiguradorPlantioDecendio>
    {
        public ConfiguradorPlantioDecendioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        private void PreparaSQLGet(long ID, ISQLQuery oSQL, string campoWhere = "C.IDCONFIGURADORPLANTIODECENDIO")
        {
            oSQL.SQL = $@"SELECT " + this.GetStringPersistableAttributes("C") + $@"
                               FROM CONFIGURADORPLANTIODECENDIO C
                              WHERE {campoWhere} = @ID ORDER BY C.IDCONFIGURADORPLANTIODECENDIO DESC";
            oSQL.ParamByName["ID"] = ID;
        }

        /// <summary>
        /// Filters on the entry's own key, so at most the rows with that ID come back. It adds no
        /// business-group filter, no DECENDIOJAUTILIZADO column and no ordering.
        /// </summary>
        public List<ConfiguradorPlantioDecendio> GetListByIDConfiguradorPlantioDecendio(long IDConfiguradorPlantioDecendio)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT " + this.GetStringPersistableAttributes("C") + $@"
                               FROM CONFIGURADORPLANTIODECENDIO C
                              WHERE IDCONFIGURADORPLANTIODECENDIO = @ID ";
                oSQL.ParamByName["ID"] = IDConfiguradorPlantioDecendio;
                return oSQL.Open<ConfiguradorPlantioDecendio>();
            }
        }

        /// <summary>
        /// Returns every entry under one parent configuration for the current business group. For
        /// example, an entry whose ID is referenced by a PLANTIODECENDIO row comes back with
        /// DECENDIOJAUTILIZADO = 1, and an unreferenced one with 0.
        /// </summary>
        public List<ConfiguradorPlantioDecendio> GetListPorConfiguradorCulturaPlantioDecendio(long IdConfiguradorCulturaPlantioDecendio)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes("CPD")},
                                CASE 
                                    WHEN CPD.IDCONFIGURADORPLANTIODECENDIO IN (SELECT IDCONFIGURADORPLANTIODECENDIO FROM PLANTIODECENDIO) THEN 1
                                    ELSE 0
                                END AS DECENDIOJAUTILIZADO
                               FROM CONFIGURADORPLANTIODECENDIO CPD
                              WHERE IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL AND IDCONFIGURADORCULTURAPLANTIODECENDIO = @IDCONFIGURADORCULTURAPLANTIODECENDIO
                            ORDER BY CPD.IDCONFIGURADORPLANTIODECENDIO DESC";
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                oSQL.ParamByName["IDCONFIGURADORCULTURAPLANTIODECENDIO"] = IdConfiguradorCulturaPlantioDecendio;
                return oSQL.Open<ConfiguradorPlantioDecendio>();
            }
        }
        /// <summary>
        /// Reaches entries through their parent. The inner join keeps only entries whose parent row
        /// has the given IDCULTURA, and the group filter applies to the parent's IDGRUPOEMPRESARIAL
        /// rather than to the entry's own column.
        /// </summary>
        public List<ConfiguradorPlantioDecendio> GetListPlantioDecendioPorCultura(long IDCultura)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes("CPD")},
                                CASE 
                                    WHEN CPD.IDCONFIGURADORPLANTIODECENDIO IN (SELECT IDCONFIGURADORPLANTIODECENDIO FROM PLANTIODECENDIO) THEN 1
                                    ELSE 0
                                END AS DECENDIOJAUTILIZADO
                               FROM CONFIGURADORPLANTIODECENDIO CPD
                               INNER JOIN CONFIGURADORCULTURAPLANTIODECENDIO CCPD ON CCPD.IDCONFIGURADORCULTURAPLANTIODECENDIO = CPD.IDCONFIGURADORCULTURAPLANTIODECENDIO AND CCPD.IDCULTURA = @IDCULTURA
                              WHERE CCPD.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                            ORDER BY CPD.IDCONFIGURADORPLANTIODECENDIO DESC";
                oSQL.ParamByName["IDCULTURA"] = IDCultura;
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                return oSQL.Open<ConfiguradorPlantioDecendio>();
            }
        }
        /// <summary>
        /// Removes every entry with the given parent ID in one statement, whatever its business
        /// group or DECENDIOJAUTILIZADO state. It runs on the same TransactionDB as the reads, so
        /// it commits or rolls back with that transaction.
        /// </summary>
        public void RemoverPorConfiguradorCulturaPlantioDecendio(long IdConfiguradorCulturaPlantioDecendio)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = $@"DELETE FROM CONFIGURADORPLANTIODECENDIO WHERE IDCONFIGURADORCULTURAPLANTIODECENDIO = @IDCONFIGURADORCULTURAPLANTIODECENDIO;";
                oSQL.ParamByName["IDCONFIGURADORCULTURAPLANTIODECENDIO"] = IdConfiguradorCulturaPlantioDecendio;
                oSQL.ExecSQL();
            }
        }

        /// <summary>
        /// Returns all entries of the current business group, newest ID first, each with the
        /// computed DECENDIOJAUTILIZADO flag.
        /// </summary>
        public List<ConfiguradorPlantioDecendio> GetListConfiguradorPlantioDecendio()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes("CPD")},
                                CASE 
                                    WHEN CPD.IDCONFIGURADORPLANTIODECENDIO IN (SELECT IDCONFIGURADORPLANTIODECENDIO FROM PLANTIODECENDIO) THEN 1
                                    ELSE 0
                                END AS DECENDIOJAUTILIZADO
                               FROM CONFIGURADORPLANTIODECENDIO CPD
                              WHERE IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL 
                            ORDER BY CPD.IDCONFIGURADORPLANTIODECENDIO DESC";
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                return oSQL.Open<ConfiguradorPlantioDecendio>();
            }
        }

        public ConfiguradorPlantioDecendio GetConfiguradorPlantioDecendioGeneric(long IDConfiguradorPlantioDecendio)
        {
            return GetGeneric(IDConfiguradorPlantioDecendio);
        }
    }
}
