/*
 * Reads the crop harvest ten-day-period configurations. The list is scoped to the business group
 * held in Contexto.Instance, while the single read goes by IDCONFIGURADORCULTURACOLHEITADECENDIO
 * alone and does not check the group.
 */
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ConfiguradorCulturaColheitaDecendioDAO : AbstractDAO<ConfiguradorCulturaColheitaDecendio>
    {
        public ConfiguradorCulturaColheitaDecendioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Returns the current group's rows highest ID first, so IDs 2, 9 and 5 come back as 9, 5,
        /// 2. The group comes from the context, not from a parameter.
        /// </summary>
        public List<ConfiguradorCulturaColheitaDecendio> GetListConfiguradorCulturaColheitaDecendio()
        {
            using (var oQry = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oQry.SQL = $@"SELECT {GetStringPersistableAttributes("CCCD")}
                               FROM CONFIGURADORCULTURACOLHEITADECENDIO CCCD
                              WHERE IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL 
                            ORDER BY CCCD.IDCONFIGURADORCULTURACOLHEITADECENDIO DESC";
                oQry.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;

                return oQry.Open<ConfiguradorCulturaColheitaDecendio>();
            }
        }

        /// <summary>
        /// Binds the ID as a parameter and maps the first matching row with OpenFirstOrDefault.
        /// </summary>
        public ConfiguradorCulturaColheitaDecendio GetConfiguradorCulturaColheitaDecendio(long IDConfiguradorCulturaColheitaDecendio)
        {
            using (var oQry = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oQry.SQL = $@"SELECT {GetStringPersistableAttributes("CCCD")}
                               FROM CONFIGURADORCULTURACOLHEITADECENDIO CCCD
                              WHERE IDCONFIGURADORCULTURACOLHEITADECENDIO = @IDCONFIGURADORCULTURACOLHEITADECENDIO";
                oQry.ParamByName["IDCONFIGURADORCULTURACOLHEITADECENDIO"] = IDConfiguradorCulturaColheitaDecendio;

                return oQry.OpenFirstOrDefault<ConfiguradorCulturaColheitaDecendio>();
            }
        }
    }
}
