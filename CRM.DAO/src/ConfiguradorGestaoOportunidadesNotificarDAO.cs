/*
 * Saves, lists and deletes the ConfiguradorGestaoOportunidadesNotificar rows through the inherited
 * SaveChanges and Remove, using the TransactionDB passed to the constructor.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class ConfiguradorGestaoOportunidadesNotificarDAO : AbstractDAO<ConfiguradorGestaoOportunidadesNotificar>
    {
        #region Construtor

        public ConfiguradorGestaoOportunidadesNotificarDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        #endregion

        #region Metodos

        public void Salvar(ConfiguradorGestaoOportunidadesNotificar itemNotificar)
        {
            // A -1 id means the record is new: it gets the next id for this table and the current
            // user and time before SaveChanges. Existing records keep their stored audit values.
            if (itemNotificar.IDConfiguradorGestaoOportunidadesNotificar == -1)
            {
                itemNotificar.IDConfiguradorGestaoOportunidadesNotificar = Controller.GetNextID("CONFIGURADORGESTAOOPORTUNIDADESNOTIFICAR", "", null, TransactionDB);
                itemNotificar.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                itemNotificar.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }
            SaveChanges(itemNotificar);
        }

        public List<ConfiguradorGestaoOportunidadesNotificar> GetConfiguradorGestaoOportunidadesNotificar()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Unlike the other configurator listings, this one has no joins or filter, so
                // every row of the table is returned, with columns from
                // GetStringPersistableAttributes under the CGON alias.
                oSQL.SQL += $@"SELECT
                                    {GetStringPersistableAttributes("CGON")}
                                FROM
                                    CONFIGURADORGESTAOOPORTUNIDADESNOTIFICAR CGON";
                return oSQL.Open<ConfiguradorGestaoOportunidadesNotificar>();
            }
        }

        public void Excluir(long IDConfiguradorGestaoOportunidadesNotificar)
        {
            Remove(IDConfiguradorGestaoOportunidadesNotificar);
        }
        #endregion
    }
}
