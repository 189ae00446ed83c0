using CRM.DAO.interfaces;
using CRM.DAO.utils;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;
using Contexto = CRM.DAO.Contexto;

namespace CRM.DAO.dao
{
    /// <summary>
    /// DAO for TIPOGRUPODECOMPRA. An IDTipoGrupoDeCompra of -1 marks an unsaved record, which gets
    /// its id and code when saved. Codigo is a string here.
    /// </summary>
    public class TipoGrupoDeCompraDAO : AbstractDAO<TipoGrupoDeCompra>
    {

        #region Construtores
        /// <summary>
        /// Construtor padrão
        /// </summary>
        /// <param name="TransactionDB">Transação a ser usada no DAO</param>
        /// <param name="Controller">Controlador de sequencia para uso de próximo código</param>
        public TipoGrupoDeCompraDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }
        #endregion

        #region Métodos Publicos
        /// <summary>
        /// Método para buscar objeto TipoGrupoDeCompra
        /// </summary>
        /// <param name="IDTipoGrupoDeCompra">Identificador de Tipo de grupo de compra</param>
        /// <returns>Retorna o objeto de</returns>
        public TipoGrupoDeCompra Get(long IDTipoGrupoDeCompra)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(IDTipoGrupoDeCompra, oSQL);
                // Null when no row has the given id.
                return oSQL.OpenFirstOrDefault<TipoGrupoDeCompra>();
            }
        }

        /// <summary>
        /// Método para buscar objeto TipoGrupoDeCompra
        /// </summary>
        /// <param name="IDTipoGrupoDeCompra">Identificador de Tipo de grupo de compra</param>
        /// <returns>Retorna o objeto de</returns>
        public async Task<TipoGrupoDeCompra> GetAsync(long IDTipoGrupoDeCompra)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(IDTipoGrupoDeCompra, oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<TipoGrupoDeCompra>();
            }
        }

        private void PreparaSQLGet(long IDTipoGrupoDeCompra, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM TIPOGRUPODECOMPRA
                            WHERE IDTIPOGRUPODECOMPRA = @IDTIPOGRUPODECOMPRA";
            oSQL.ParamByName["IDTIPOGRUPODECOMPRA"] = IDTipoGrupoDeCompra;
        }

        /// <summary>
        /// O método retorna a lista de tipos de grupo de compra.
        /// </summary>
        /// <returns>Retorna a lista de tipos de grupo de compra.</returns>
        public List<TipoGrupoDeCompra> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Includes inactive types; GetListAtivos is the filtered variant. Both are sorted
                // by CODIGO.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM TIPOGRUPODECOMPRA
                                ORDER BY CODIGO";
                return oSQL.Open<TipoGrupoDeCompra>();
            }
        }

        /// <summary>
        /// Método para buscar todos os Tipos de grupo de Compra ativos
        /// </summary>
        /// <returns>Retorna uma lista dos objetos do tipo de grupo de compra ativos </returns>
        public List<TipoGrupoDeCompra> GetListAtivos()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // ATIVO must equal 1, so a NULL flag counts as inactive.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM TIPOGRUPODECOMPRA
                                WHERE ATIVO = 1
                                ORDER BY CODIGO";
                return oSQL.Open<TipoGrupoDeCompra>();
            }
        }

        /// <summary>
        /// Método para buscar objetos TipoGrupoDeCompra
        /// </summary>
        /// <param name="ListaIDTipoGrupoDeCompra">Identificadores de Tipo de grupo de compra</param>
        /// <returns>Retorna a lista de objetos</returns>
        public List<TipoGrupoDeCompra> GetByList(long[] ListaIDTipoGrupoDeCompra)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The ids are joined straight into the SQL text, e.g. {3, 7} becomes "IN (3, 7)".
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM TIPOGRUPODECOMPRA
                                WHERE IDTIPOGRUPODECOMPRA IN (" + string.Join(", ", ListaIDTipoGrupoDeCompra) + ")";
                return oSQL.Open<TipoGrupoDeCompra>();
            }
        }

        /// <summary>
        /// Método para verificar a existência de uma TipoGrupoDeCompra pela descricao
        /// </summary>
        /// <param name="Descricao">Descrição do objeto a ser verificado</param>
        /// <param name="IDDesconsiderar">Identificador de grupo de compra</param>
        /// <returns>Retorna se existe ou não uma TipoGrupoDeCompra com a descrição</returns>
        public bool ExisteDescricao(string Descricao, long? IDDesconsiderar = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // UPPER on both sides gives a case-insensitive exact match with no wildcards, so
                // "Atacado" clashes with "ATACADO".
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM TIPOGRUPODECOMPRA
                                WHERE UPPER(DESCRICAO) = UPPER(@DESCRICAO)";
                // Pass the id being edited so the record is not matched against its own
                // description. Null checks every row, as for a new record.
                if (IDDesconsiderar != null)
                {
                    oSQL.SQL += " AND IDTIPOGRUPODECOMPRA != @IDTIPOGRUPODECOMPRA";
                    oSQL.ParamByName["IDTIPOGRUPODECOMPRA"] = IDDesconsiderar;
                }
                // Descricao must not be null. Only the parameter is trimmed, not the stored
                // column.
                oSQL.ParamByName["DESCRICAO"] = Descricao.Trim(); // PARA FBIRD REMOVER os espaços em branco para comparar
                return oSQL.Open<TipoGrupoDeCompra>().Count > 0;
            }
        }

        /// <summary>
        /// Método para salvar o objeto de TipoGrupoDeCompra
        /// </summary>
        /// <param name="TipoGrupoDeCompra">Objeto TipoGrupoDeCompra</param>
        public void Salvar(TipoGrupoDeCompra TipoGrupoDeCompra)
        {
            // Records whose id is not -1 go straight to SaveChanges, keeping their id and code.
            if (TipoGrupoDeCompra.IDTipoGrupoDeCompra == -1)
            {
                TipoGrupoDeCompra.IDTipoGrupoDeCompra = Controller.GetNextID("TIPOGRUPODECOMPRA", "", null, TransactionDB);
                // A code supplied by the caller is kept. Only a null or empty code is replaced by
                // the next one from the sequence controller.
                if (string.IsNullOrEmpty(TipoGrupoDeCompra.Codigo))
                    TipoGrupoDeCompra.Codigo = Controller.GetProxCodigoS("TIPOGRUPODECOMPRA");
            }
            SaveChanges(TipoGrupoDeCompra);
        }

        /// <summary>
        /// Método para salvar o objeto de TipoGrupoDeCompra
        /// </summary>
        /// <param name="TipoGrupoDeCompra">Objeto TipoGrupoDeCompra</param>
        public async Task SalvarAsync(TipoGrupoDeCompra TipoGrupoDeCompra)
        {
            // Same rule as Salvar, and the two must stay in step. The id and code are still
            // fetched synchronously here.
            if (TipoGrupoDeCompra.IDTipoGrupoDeCompra == -1)
            {
                TipoGrupoDeCompra.IDTipoGrupoDeCompra = Controller.GetNextID("TIPOGRUPODECOMPRA", "", null, TransactionDB);
                if (string.IsNullOrEmpty(TipoGrupoDeCompra.Codigo))
                    TipoGrupoDeCompra.Codigo = Controller.GetProxCodigoS("TIPOGRUPODECOMPRA");
            }
            await SaveChangesAsync(TipoGrupoDeCompra);
        }

        /// <summary>
        /// Método para excluir o objeto de TipoGrupoDeCompra
        /// </summary>
        /// <param name="IDTipoGrupoDeCompra">Identificador do tipo de Grupo de Compra a ser removido</param>
        public bool Remover(long IDTipoGrupoDeCompra)
        {
            // Returns the result of the base Remove unchanged.
            return Remove(IDTipoGrupoDeCompra);
        }
        #endregion

    }
}
