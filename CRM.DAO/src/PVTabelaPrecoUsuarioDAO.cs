/*
 * Manages the user links of a price table. It reads every link, the links of one price table (sync
 * or async through a shared SQL builder), or one link by ID, and it saves or removes links through
 * the base DAO. Salvar sets the registration time and user from Contexto.Instance only when the
 * base existence check returns false. Both list queries sort by IDPVTABELAPRECOUSUARIO.
 */
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PVTabelaPrecoUsuarioDAO : AbstractDAO<PVTabelaPrecoUsuario>
    {
        public PVTabelaPrecoUsuarioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public List<PVTabelaPrecoUsuario> GetPVTabelaPrecoUsuarios()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =
                $@"SELECT {GetStringPersistableAttributes("P")}
                               FROM PVTABELAPRECOUSUARIO P 
                              ORDER BY P.{nameof(PVTabelaPrecoUsuario.IDPVTABELAPRECOUSUARIO)}";
                return oSQL.Open<PVTabelaPrecoUsuario>();
            }
        }

        public List<PVTabelaPrecoUsuario> GetListByPVTabelaPreco(long IDPVTabelPreco)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByPVTabelaPreco(IDPVTabelPreco, oSQL);
                return oSQL.Open<PVTabelaPrecoUsuario>();
            }
        }

        public async Task<List<PVTabelaPrecoUsuario>> GetListByPVTabelaPrecoAsync(long IDPVTabelPreco)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByPVTabelaPreco(IDPVTabelPreco, oSQL);
                return await oSQL.OpenAsync<PVTabelaPrecoUsuario>();
            }
        }

        /// <summary>
        /// The column, the @ placeholder and the ParamByName key all come from
        /// nameof(PVTabelaPrecoUsuario.IDPVTABELAPRECO), so renaming the property renames all three
        /// together. The property name must still equal the database column.
        /// </summary>
        private void PreparaSQLGetListByPVTabelaPreco(long IDPVTabelPreco, ISQLQuery oSQL)
        {
            oSQL.SQL =
                $@"SELECT {GetStringPersistableAttributes("P")}
                               FROM PVTABELAPRECOUSUARIO P 
                              WHERE P.{nameof(PVTabelaPrecoUsuario.IDPVTABELAPRECO)} = @{nameof(PVTabelaPrecoUsuario.IDPVTABELAPRECO)}
                              ORDER BY P.{nameof(PVTabelaPrecoUsuario.IDPVTABELAPRECOUSUARIO)}";
            oSQL.ParamByName[nameof(PVTabelaPrecoUsuario.IDPVTABELAPRECO)] = IDPVTabelPreco;
        }

        public PVTabelaPrecoUsuario Get(long ID)
        {
            return GetGeneric(ID);
        }

        /// <summary>
        /// Only an entity the check reports as absent gets Datahoracadastro and idusuariocadastro,
        /// so saving an existing one keeps the creator values it carries.
        /// </summary>
        public void Salvar(PVTabelaPrecoUsuario PVTabelaPrecoUsuario)
        {
            if (!GetGenericExists(PVTabelaPrecoUsuario))
            {
                PVTabelaPrecoUsuario.Datahoracadastro = Contexto.Instance.DataHoraAtual;
                PVTabelaPrecoUsuario.idusuariocadastro = Contexto.Instance.IDUsuario;
            }
            SaveChanges(PVTabelaPrecoUsuario);
        }

        /// <summary>
        /// Deletes through the base Remove by primary key and runs no check of its own.
        /// </summary>
        public void Excluir(long ID)
        {
            Remove(ID);
        }
    }
}
