using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public partial class ProdutoDAO
    {
        /// <summary>
        /// Active products whose description or code holds the text (any when none is given),
        /// optionally of one product class, by description, at most Limite rows (all when 0).
        /// </summary>
        public async Task<List<Produto>> GetListAtivosPorDescricaoAsync(string Descricao, int Limite, long? IDClasseDeProduto = null, string Codigo = null)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                var sql = "SELECT " + GetStringPersistableAttributes("P") + @"
                             FROM PRODUTO P
                            WHERE COALESCE(P.ATIVO, 1) = 1";
                if (!string.IsNullOrWhiteSpace(Descricao) || !string.IsNullOrWhiteSpace(Codigo))
                {
                    sql += " AND (UPPER(P.DESCRICAO) LIKE @DESCRICAO OR UPPER(P.CODIGO) LIKE @CODIGO)";
                    oSQL.ParamByName["DESCRICAO"] = "%" + (Descricao ?? Codigo).Trim().ToUpper() + "%";
                    oSQL.ParamByName["CODIGO"] = "%" + (Codigo ?? Descricao).Trim().ToUpper() + "%";
                }
                if (IDClasseDeProduto.HasValue)
                {
                    sql += " AND EXISTS (SELECT 1 FROM PRODUTOCLASSE PC WHERE PC.IDPRODUTO = P.IDPRODUTO AND PC.IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTO)";
                    oSQL.ParamByName["IDCLASSEDEPRODUTO"] = IDClasseDeProduto.Value;
                }
                sql += " ORDER BY P.DESCRICAO";
                if (Limite > 0)
                {
                    sql += " LIMIT @LIMITE";
                    oSQL.ParamByName["LIMITE"] = Limite;
                }
                oSQL.SQL = sql;
                return await oSQL.OpenAsync<Produto>();
            }
        }
    }
}
