/*
 * Lists the image rows of a PULVERIZACAONOVA record and offers no write methods. The synchronous
 * and asynchronous lookups repeat the same inline SQL over the entity's persistable columns. The
 * third lookup picks explicit columns and renames one of them for its own consumers.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class PulverizacaoNovaImagemDAO : AbstractDAO<PulverizacaoNovaImagem>
    {
        public PulverizacaoNovaImagemDAO(ITransactionDB TransactionDB= null, DralaTraController Controller=null) : base(TransactionDB, Controller) {}

        public async Task<List<PulverizacaoNovaImagem>> GetListImagensPorPulverizacaoAsync(long IDPulverizacaoNova)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // The columns come from the base class's persistable-attribute list, with no alias
                // because only one table is read.
                oSQL.SQL = string.Format(@"SELECT {0}
                            FROM PULVERIZACAONOVAIMAGEM
                            WHERE IDPULVERIZACAONOVA = @IDPULVERIZACAONOVA", GetStringPersistableAttributes());
                oSQL.ParamByName["IDPULVERIZACAONOVA"] = IDPulverizacaoNova;

                return await oSQL.OpenAsync<PulverizacaoNovaImagem>();
            }
        }

        public List<PulverizacaoNovaImagem> GetListImagensPorPulverizacao(long IDPulverizacaoNova)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = string.Format(@"SELECT {0}
                            FROM PULVERIZACAONOVAIMAGEM
                            WHERE IDPULVERIZACAONOVA = @IDPULVERIZACAONOVA", GetStringPersistableAttributes());
                oSQL.ParamByName["IDPULVERIZACAONOVA"] = IDPulverizacaoNova;
                return oSQL.Open<PulverizacaoNovaImagem>();
            }
        }

        /// <summary>
        /// Selects a fixed set of columns and aliases OBSERVACAO as DESCRICAO, so the text arrives
        /// under that column name when the rows are mapped. The INNER JOIN to PULVERIZACAONOVA
        /// leaves out images whose parent row is missing, and the filter is applied on the parent's
        /// ID.
        /// </summary>
        public List<PulverizacaoNovaImagem> GetListImagensPorPulverizacaoSOLMERA(long IDPulverizacaoNova)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT
	                                IMG.IDPULVERIZACAONOVAIMAGEM,
	                                IMG.IDPULVERIZACAONOVA,
	                                IMG.IMAGEM,
	                                IMG.IMAGEMNOME,
	                                IMG.OBSERVACAO AS DESCRICAO
                                FROM
	                                PULVERIZACAONOVAIMAGEM IMG
                                INNER JOIN PULVERIZACAONOVA P ON
	                                P.IDPULVERIZACAONOVA = IMG.IDPULVERIZACAONOVA
                                WHERE
	                                P.IDPULVERIZACAONOVA = @IDPULVERIZACAONOVA";
                oSQL.ParamByName["IDPULVERIZACAONOVA"] = IDPulverizacaoNova;
                return oSQL.Open<PulverizacaoNovaImagem>();
            }
        }

    }
}
