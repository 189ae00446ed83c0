/*
 * Reads and writes rows of the COTACAOIMAGEM table, each holding an image, its name and an
 * observation linked to a quotation by IDCOTACAO. Every method gets its own query object from
 * Contexto.Util.SQLQueryNewInstance, passing the TransactionDB given to the constructor, binds
 * named parameters and disposes the query through using. Salvar looks the row up by
 * IDCOTACAOIMAGEM and then calls either Inserir or Atualizar. The key is never generated here, so
 * callers must set it before saving. Each write method returns true only when exactly one row is
 * affected.
 */
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;


namespace CRM.DAO.dao
{
    public class CotacaoImagemDAO : AbstractDAO<CotacaoImagem>
    {
        /// <summary>
        /// Both arguments are optional and are handed unchanged to the base class.
        /// </summary>
        public CotacaoImagemDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// The result is ordered by IDCOTACAOIMAGEM, so repeated calls for the same quotation list
        /// the images in the same order.
        /// </summary>
        public List<CotacaoImagem> GetCotacaoImagens(long IDCotacao)
        {
            using (var sql = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                sql.SQL = @"SELECT C.IDCOTACAOIMAGEM,
                                    C.IDCOTACAO,
                                    C.IMAGEM,
                                    C.IMAGEMNOME,
                                    C.OBSERVACAO,
                                    C.DATACADASTRO
                               FROM COTACAOIMAGEM C 
                               WHERE C.IDCOTACAO = @IDCOTACAO
                              ORDER BY C.IDCOTACAOIMAGEM";

                sql.ParamByName["IDCOTACAO"] = IDCotacao;

                return sql.Open<CotacaoImagem>();
            }
        }

        /// <summary>
        /// Salvar relies on this returning null when no row has the given key.
        /// </summary>
        public CotacaoImagem GetCotacaoImagem(long IDCotacaoImagem)
        {
            using (var sql = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                sql.SQL = @"SELECT C.IDCOTACAOIMAGEM,
                                    C.IDCOTACAO,
                                    C.IMAGEM,
                                    C.IMAGEMNOME,
                                    C.OBSERVACAO,
                                    C.DATACADASTRO
                               FROM COTACAOIMAGEM C 
                              WHERE C.IDCOTACAOIMAGEM = @IDCOTACAOIMAGEM";

                sql.ParamByName["IDCOTACAOIMAGEM"] = IDCotacaoImagem;

                return sql.OpenFirstOrDefault<CotacaoImagem>();
            }
        }
        
        public bool Salvar(CotacaoImagem CotacaoImagem)
        {
            // For example, an entity with IDCotacaoImagem 5 is inserted under key 5 if the lookup
            // finds nothing; otherwise the existing row 5 is updated. The lookup and the write are
            // separate statements.
            if (GetCotacaoImagem(CotacaoImagem.IDCotacaoImagem) == null)
            {
                return Inserir(CotacaoImagem);
            }
            else
            {
                return Atualizar(CotacaoImagem);
            }
        }
        
        public bool Inserir(CotacaoImagem CotacaoImagem)
        {
            using (var sql = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                sql.SQL = @"INSERT 
                               INTO COTACAOIMAGEM (IDCOTACAOIMAGEM, 
                                                   IDCOTACAO, 
                                                   IMAGEM, 
                                                   IMAGEMNOME, 
                                                   OBSERVACAO, 
                                                   DATACADASTRO)
                             VALUES (@IDCOTACAOIMAGEM,
                                     @IDCOTACAO,
                                     @IMAGEM,
                                     @IMAGEMNOME,
                                     @OBSERVACAO,
                                     @DATACADASTRO)";

                // The key is taken from the entity as it stands, so a duplicate key fails the
                // insert instead of yielding a new one.
                sql.ParamByName["IDCOTACAOIMAGEM"] = CotacaoImagem.IDCotacaoImagem;
                sql.ParamByName["IDCOTACAO"] = CotacaoImagem.IDCotacao;
                sql.ParamByName["IMAGEM"] = CotacaoImagem.Imagem;
                sql.ParamByName["IMAGEMNOME"] = CotacaoImagem.ImagemNome;
                sql.ParamByName["OBSERVACAO"] = CotacaoImagem.Observacao;
                // The registration time comes from Contexto.Instance.DataHoraAtual, not from the
                // entity, so any DataCadastro set by the caller is ignored.
                sql.ParamByName["DATACADASTRO"] = Contexto.Instance.DataHoraAtual;

                return (sql.ExecSQL() == 1);
            }
        }

        public bool Atualizar(CotacaoImagem CotacaoImagem)
        {
            using (var sql = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // DATACADASTRO is left out of the SET list, so the registration time written at
                // insert is kept across updates.
                sql.SQL = @"UPDATE COTACAOIMAGEM 
                                SET IDCOTACAO = @IDCOTACAO,
                                    IMAGEM = @IMAGEM,
                                    IMAGEMNOME = @IMAGEMNOME,
                                    OBSERVACAO = @OBSERVACAO
                              WHERE IDCOTACAOIMAGEM = @IDCOTACAOIMAGEM";

                sql.ParamByName["IDCOTACAOIMAGEM"] = CotacaoImagem.IDCotacaoImagem;
                sql.ParamByName["IDCOTACAO"] = CotacaoImagem.IDCotacao;
                sql.ParamByName["IMAGEM"] = CotacaoImagem.Imagem;
                sql.ParamByName["IMAGEMNOME"] = CotacaoImagem.ImagemNome;
                sql.ParamByName["OBSERVACAO"] = CotacaoImagem.Observacao;

                // Returns false when no row has the key, for example if the row was deleted after
                // Salvar's lookup.
                return (sql.ExecSQL() == 1);
            }
        }

        public bool Excluir(long IDCotacaoImagem)
        {
            using (var sql = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                sql.SQL = @"DELETE FROM COTACAOIMAGEM WHERE IDCOTACAOIMAGEM = @IDCOTACAOIMAGEM";

                sql.ParamByName["IDCOTACAOIMAGEM"] = IDCotacaoImagem;

                // Returns false when the key matches no row, so deleting an already removed image
                // reports failure.
                return (sql.ExecSQL() == 1);
            }
        }
    }
}
