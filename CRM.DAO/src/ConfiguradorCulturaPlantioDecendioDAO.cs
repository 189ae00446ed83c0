/*
 * Reads the crop planting ten-day-period configurations, mirroring the harvest version: a list
 * limited to the business group held in Contexto.Instance, and a single read by
 * IDCONFIGURADORCULTURAPLANTIODECENDIO with no group check.
 */
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ConfiguradorCulturaPlantioDecendioDAO : AbstractDAO<ConfiguradorCulturaPlantioDecendio>
    {
        public ConfiguradorCulturaPlantioDecendioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Orders by ID descending, so the highest-numbered configurations come first. Reading
        /// another group requires changing Contexto.Instance, because no parameter carries the
        /// group.
        /// </summary>
        public List<ConfiguradorCulturaPlantioDecendio> GetListConfiguradorCulturaPlantioDecendio()
        {
            using (var oQry = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oQry.SQL = $@"SELECT {GetStringPersistableAttributes("CCPD")}
                               FROM CONFIGURADORCULTURAPLANTIODECENDIO CCPD
                              WHERE IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL 
                            ORDER BY CCPD.IDCONFIGURADORCULTURAPLANTIODECENDIO DESC";
                oQry.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;

                return oQry.Open<ConfiguradorCulturaPlantioDecendio>();
            }
        }

        /// <summary>
        /// The ID goes through a bound parameter, and only the first returned row is mapped.
        /// </summary>
        public ConfiguradorCulturaPlantioDecendio GetConfiguradorCulturaPlantioDecendio(long IDConfiguradorCulturaPlantioDecendio)
        {
            using (var oQry = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oQry.SQL = $@"SELECT {GetStringPersistableAttributes("CCPD")}
                               FROM CONFIGURADORCULTURAPLANTIODECENDIO CCPD
                              WHERE IDCONFIGURADORCULTURAPLANTIODECENDIO = @IDCONFIGURADORCULTURAPLANTIODECENDIO";
                oQry.ParamByName["IDCONFIGURADORCULTURAPLANTIODECENDIO"] = IDConfiguradorCulturaPlantioDecendio;

                return oQry.OpenFirstOrDefault<ConfiguradorCulturaPlantioDecendio>();
            }
        }

    }
}
