/*
 * Reads and writes MotivoCompraObjecao records in table MOTIVOCOMPRAOBJECAO. Simple loads, saves
 * and removals go through the generic helpers inherited from AbstractDAO. The list, duplicate and
 * usage checks use raw SQL. Each query method opens a new ISQLQuery on the DAO's TransactionDB,
 * appends its SQL, binds named parameters and maps the rows into MotivoCompraObjecao. The
 * active-list query is built in PreparaSQLGetListativo, which both the synchronous and
 * asynchronous versions call.
 */
using System;
using System.Collections.Generic;

using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class MotivoCompraObjecaoDAO : AbstractDAO<MotivoCompraObjecao>
    {
        public MotivoCompraObjecaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
            : base(TransactionDB, Controller)
        { }

        public List<MotivoCompraObjecao> GetList()
        {
            using (ISQLQuery QueryTemp = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                QueryTemp.SQL += "SELECT " + GetStringPersistableAttributes("MCO")
                             + " FROM MOTIVOCOMPRAOBJECAO MCO";

                return QueryTemp.Open<MotivoCompraObjecao>();
            }
        }

        /// <summary>
        /// ILIKE matches the whole DESCRICAO without regard to case, and no wildcards are added, so
        /// "Preço" matches "PREÇO" but not "Preço alto". A null Descricao is bound as an empty
        /// string, and the rows are mapped only so they can be counted.
        /// </summary>
        public bool GetExistComMesmaDescricao(string Descricao)
        {
            using (ISQLQuery QueryTemp = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                QueryTemp.SQL += @"SELECT IDMOTIVOCOMPRAOBJECAO FROM MOTIVOCOMPRAOBJECAO MCO
                               WHERE MCO.DESCRICAO ILIKE @DESCRICAO";
                QueryTemp.ParamByName["DESCRICAO"] = Descricao ?? string.Empty;
                return QueryTemp.Open<MotivoCompraObjecao>().Count > 0;
            }
        }

        /// <summary>
        /// When GetGenericExists reports no existing record, the entity gets an ID from
        /// Controller.GetNextID and the next CODIGO from GetProxCodigo before SaveChanges, so both
        /// keys are set when the row is written. Existing records keep their ID and Codigo.
        /// </summary>
        public void Salvar(MotivoCompraObjecao MotivoCompraObjecao)
        {
            if (!GetGenericExists(MotivoCompraObjecao))
            {
                MotivoCompraObjecao.IDMotivoCompraObjecao = Controller.GetNextID(MotivoCompraObjecao.__TableName);
                MotivoCompraObjecao.Codigo = (decimal)Controller.GetProxCodigo(MotivoCompraObjecao.__TableName, "CODIGO");
            }

            SaveChanges(MotivoCompraObjecao);
        }

        public void Remover(long IDMotivoCompraObjecao)
        {
            Remove(IDMotivoCompraObjecao);
        }

        public MotivoCompraObjecao Get(long IDMotivoCompraObjecao)
        {
            return GetGeneric(IDMotivoCompraObjecao);
        }

        /// <summary>
        /// Returns true when any OPORTUNIDADE row references this ID. The selected column is mapped
        /// into MotivoCompraObjecao only so the rows can be counted.
        /// </summary>
        public bool GetJaUsadoEmOportunidade(long IDMotivoCompraObjecao)
        {
            using (ISQLQuery SQLQueryTemp = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                SQLQueryTemp.SQL += @"SELECT IDMOTIVOCOMPRAOBJECAO FROM OPORTUNIDADE O
                               WHERE O.IDMOTIVOCOMPRAOBJECAO = @IDMOTIVOCOMPRAOBJECAO";
                
                SQLQueryTemp.ParamByName["IDMOTIVOCOMPRAOBJECAO"] = IDMotivoCompraObjecao;

                return SQLQueryTemp.Open<MotivoCompraObjecao>().Count > 0;
            }
        }

        public async Task<MotivoCompraObjecao> GetAsync(long IDMotivoCompraObjecao)
        {
            return await GetGenericAsync(IDMotivoCompraObjecao);
        }

        public List<MotivoCompraObjecao> GetListAtivo(string Busca)
        {
            using (ISQLQuery QueryTemp = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListativo(Busca, QueryTemp);
                return QueryTemp.Open<MotivoCompraObjecao>();
            }
        }

        public async Task<List<MotivoCompraObjecao>> GetListAtivoAsync(string Busca)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListativo(Busca, oSQL);

                return await oSQL.OpenAsync<MotivoCompraObjecao>();
            }
        }

        /// <summary>
        /// Appends to oSQL.SQL, so the query passed in should start empty. The search clause and
        /// the BUSCA parameter depend on the same IsNullOrEmpty test, so the parameter is bound
        /// only when its placeholder is in the SQL. With no Busca, every row with ATIVO = 1 is
        /// returned.
        /// </summary>
        private void PreparaSQLGetListativo(string Busca, ISQLQuery oSQL)
        {
            string WhereBusca = string.Empty;

            if (!string.IsNullOrEmpty(Busca))
            {
                WhereBusca = " AND UPPER(MCO.DESCRICAO) LIKE @BUSCA";
            }

            oSQL.SQL += @"SELECT " + GetStringPersistableAttributes("MCO") + @"
                           FROM MOTIVOCOMPRAOBJECAO MCO
                           WHERE MCO.ATIVO = 1
                           " + WhereBusca;

            if (!string.IsNullOrEmpty(Busca))
            {
                // Both sides are upper-cased and the term is wrapped in %, which gives a contains
                // match that ignores case: Busca "cara" binds "%CARA%".
                oSQL.ParamByName["BUSCA"] = "%" + Busca.ToUpper() + "%";
            }
        }
    }
}
