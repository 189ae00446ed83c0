/*
 * Reads and writes the product rows of a PULVERIZACAONOVA record through the generic base DAO. The
 * synchronous and asynchronous list lookups build their SQL in one private helper, so both run the
 * same query. A report query adds the product description and unit-of-measure code to each row.
 * Saving and removal are passed straight to the base class.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class PulverizacaoNovaProdutoDAO : AbstractDAO<PulverizacaoNovaProduto>
    {
        public PulverizacaoNovaProdutoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) {}

        /// <summary>
        /// Loads one product row by primary key via the base class's generic lookup.
        /// </summary>
        public PulverizacaoNovaProduto Get(long IDPulverizacaoNovaProduto)
        {
            return GetGeneric(IDPulverizacaoNovaProduto);
        }

        public List<PulverizacaoNovaProduto> GetListByIDPulverizacaoNova(long IDPulverizacaoNova)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                PrepareSqlGetProduto(IDPulverizacaoNova, oSQL);

                return oSQL.Open<PulverizacaoNovaProduto>();
            }
        }
        /// <summary>
        /// The INNER JOIN drops rows whose product no longer exists. The unit comes through a LEFT
        /// JOIN, so a product with no unit still appears, with a NULL UNIDADEMEDIDA. No column of
        /// produtocultura is selected, yet that join repeats a row once per culture of the product;
        /// DISTINCT folds those repeats back into one. DoseManual is renamed DOSE, and rows are
        /// sorted by the aliased product description.
        /// </summary>
        public List<PulverizacaoNovaProduto> GetListProdutosRealtorioSOLMERAPulverizacaNova(long IDPulverizacaoNova)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT DISTINCT P2.idpulverizacaonova,
                P2.idproduto,
                P.descricao   AS DESCRICAOPRODUTO,
                P2.quantidade,
                P2.observacao AS OBSERVACAO,
                P2.DoseManual AS DOSE,
                    UM.sigla      AS UNIDADEMEDIDA
                    FROM   pulverizacaonovaproduto P2
                        INNER JOIN produto P
                            ON P.idproduto = P2.idproduto
                        LEFT JOIN produtocultura PC
                            ON PC.idproduto = P.idproduto
                        LEFT JOIN unidadedemedida UM
                            ON P.idunidadedemedida = UM.idunidadedemedida
                        WHERE
	                        P2.IDPULVERIZACAONOVA = @IDPULVERIZACAONOVA
                        ORDER  BY descricaoproduto";
                oSQL.ParamByName["IDPULVERIZACAONOVA"] = IDPulverizacaoNova;
                return oSQL.Open<PulverizacaoNovaProduto>();
            }
        }

        public async Task<List<PulverizacaoNovaProduto>> GetListByIDPulverizacaoNovaAsync(long IDPulverizacaoNova)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                PrepareSqlGetProduto(IDPulverizacaoNova, oSQL);
                
                return await oSQL.OpenAsync<PulverizacaoNovaProduto>();
            }
        }

        /// <summary>
        /// Fills the shared statement and parameter, selecting every persistable column for the
        /// record's products.
        /// </summary>
        private void PrepareSqlGetProduto(long IDPulverizacaoNova, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes()
                                  + @"
                               FROM PulverizacaoNovaProduto 
                              WHERE IDPULVERIZACAONOVA = @IDPULVERIZACAONOVA ";
            oSQL.ParamByName["IDPULVERIZACAONOVA"] = IDPulverizacaoNova;            
        }

        /// <summary>
        /// Persists via SaveChanges unchanged; no creation date or user is set here.
        /// </summary>
        public void Salvar(PulverizacaoNovaProduto PulverizacaoNovaProduto)
        {
            SaveChanges(PulverizacaoNovaProduto);
        }

        /// <summary>
        /// Passes the ID to the base class's Remove.
        /// </summary>
        public void Remover(long IDPulverizacaoNovaProduto)
        {
            Remove(IDPulverizacaoNovaProduto);
        }
    }
}
