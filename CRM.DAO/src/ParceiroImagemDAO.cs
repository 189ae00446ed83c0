/*
 * Reads partner images and documents from PARCEIROIMAGEM. The list query joins each image to its
 * document category to work out a validity date and a status label. The two single-row lookups
 * fetch one image either by key or by its file name. Every method opens and disposes its own
 * ISQLQuery on the DAO's TransactionDB.
 */
#region

using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

#endregion

namespace CRM.DAO.dao {
    public class ParceiroImagemDAO : AbstractDAO<ParceiroImagem> {

        #region Constructors
        public ParceiroImagemDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller) {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the partner's documents with computed columns. STATUS is 'VIGENTE' when
        /// DATACADASTRO plus the category's DIASVALIDARVIGENCIA lies after today, and 'NÃO VIGENTE'
        /// when it lies before. The INNER JOIN drops any image whose IDCATEGORIADOCUMENTOS has no
        /// matching category.
        /// </summary>
        public List<ParceiroImagem> GetListaDocumentosPessoais(long? IDParceiro) {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                // The DATAVALIDADE expression is chosen in C# before the SQL is sent. In the web
                // context it is DATACADASTRO plus DIASVALIDARVIGENCIA, so a record registered on
                // day D in a 30-day category gets D + 30. Otherwise it is DATACADASTRO as stored.
                oSQL.SQL = $@"SELECT PARCEIROIMAGEM.IDPARCEIROIMAGEM,
                                     PARCEIROIMAGEM.IMAGEMNOME AS DESCRICAO,
                                     CATEGORIADOCUMENTOS.DESCRICAO AS CATEGORIADOCUMENTOSDESCRICAO,
                                     {(Contexto.Instance.ContextoWeb() ? "PARCEIROIMAGEM.DATACADASTRO + CATEGORIADOCUMENTOS.DIASVALIDARVIGENCIA " :  " PARCEIROIMAGEM.DATACADASTRO")} AS DATAVALIDADE,
                                     CATEGORIADOCUMENTOS.DIASVALIDARVIGENCIA AS DIASVIGENCIA,
                                     PARCEIROIMAGEM.IMAGEM,
                                     PARCEIROIMAGEM.OBSERVACAO,
                                     CASE 
	                                    WHEN (PARCEIROIMAGEM.DATACADASTRO + CATEGORIADOCUMENTOS.DIASVALIDARVIGENCIA) < CURRENT_DATE THEN 'NÃO VIGENTE' 
	                                    WHEN (PARCEIROIMAGEM.DATACADASTRO + CATEGORIADOCUMENTOS.DIASVALIDARVIGENCIA) > CURRENT_DATE THEN 'VIGENTE' 
                                     END AS STATUS
                                FROM PARCEIROIMAGEM
                                INNER JOIN CATEGORIADOCUMENTOS ON CATEGORIADOCUMENTOS.IDCATEGORIADOCUMENTOS = PARCEIROIMAGEM.IDCATEGORIADOCUMENTOS
                                WHERE PARCEIROIMAGEM.IDPARCEIRO = @IDPARCEIRO";
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                return oSQL.Open<ParceiroImagem>();
            }
        }

        /// <summary>
        /// Selects only IMAGEM and IMAGEMNOME, so no other column of the row reaches the returned
        /// entity.
        /// </summary>
        public ParceiroImagem GetImagemPorID(long IDParceiroImagem) {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                oSQL.SQL = @"SELECT IMAGEM,
                                     IMAGEMNOME
                                FROM PARCEIROIMAGEM
                              WHERE IDPARCEIROIMAGEM = @IDPARCEIROIMAGEM";
                oSQL.ParamByName["IDPARCEIROIMAGEM"] = IDParceiroImagem;
                return oSQL.OpenFirstOrDefault<ParceiroImagem>();
            }
        }

        /// <summary>
        /// Matches the exact name. The query has no ORDER BY, so when several rows share a name,
        /// the database decides which one OpenFirstOrDefault receives first.
        /// </summary>
        public ParceiroImagem GetImagemPorNome(string ImagemNome) {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM PARCEIROIMAGEM
                                WHERE IMAGEMNOME = @IMAGEMNOME";
                oSQL.ParamByName["IMAGEMNOME"] = ImagemNome;
                return oSQL.OpenFirstOrDefault<ParceiroImagem>();
            }
        }
        #endregion
    }
}
