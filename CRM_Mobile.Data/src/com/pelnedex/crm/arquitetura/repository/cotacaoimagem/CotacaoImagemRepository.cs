/*
 * Reads and saves quotation images in the COTACAOIMAGEM table through the Select, Insert, Execute
 * and Delete helpers of the base Repository, reached through one shared instance. The two reads
 * filter by quotation id or by image id. Salvar first asks ExisteObraAnexo whether the image's id
 * is stored, then binds the object's fields by position into either an INSERT or an UPDATE.
 * Excluir removes a single row by its id and turns a failed delete into an exception.
 */
using CRM_Mobile.Domain;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.cotacaoimagem;
using com.pelnedex.crm.utils.enuns;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace com.pelnedex.crm.arquitetura.repository.cotacaoimagem
{
    public class CotacaoImagemRepository : Repository
    {
        static CotacaoImagemRepository _Instance = null;
        /// <summary>
        /// Built on first read and then reused, so every caller shares one instance.
        /// </summary>
        public static CotacaoImagemRepository Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new CotacaoImagemRepository();

                return _Instance;
            }
        }

        /// <summary>
        /// Returns every image of one quotation; with no ORDER BY the row order is not fixed.
        /// </summary>
        public async Task<List<CotacaoImagem>> GetCotacaoImagens(long idCotacao)
        {
            // Both ids in these reads are longs, so interpolation puts only a number into the SQL
            // text.
            var query = $@"SELECT C.IDCOTACAOIMAGEM,
                                    C.IDCOTACAO,
                                    C.IMAGEM,
                                    C.IMAGEMNOME,
                                    C.OBSERVACAO,
                                    C.DATACADASTRO
                               FROM COTACAOIMAGEM C 
                              WHERE C.IDCOTACAO = {idCotacao}";

            return await SelectAsync<CotacaoImagem>(query, null);
        }

        /// <summary>
        /// Returns null when no image has that id.
        /// </summary>
        public async Task<CotacaoImagem> GetCotacaoImagem(long idCotacaoImagem)
        {
            var query = $@"SELECT C.IDCOTACAOIMAGEM,
                                    C.IDCOTACAO,
                                    C.IMAGEM,
                                    C.IMAGEMNOME,
                                    C.OBSERVACAO,
                                    C.DATACADASTRO
                               FROM COTACAOIMAGEM C 
                              WHERE C.IDCOTACAOIMAGEM = {idCotacaoImagem}";

            return (await SelectAsync<CotacaoImagem>(query, null)).FirstOrDefault();
        }

        /// <summary>
        /// Updates when the id already exists in COTACAOIMAGEM, otherwise inserts. On insert the
        /// object's id and dataCadastro are overwritten. On update DATACADASTRO is left as stored.
        /// </summary>
        public Boolean Salvar(CotacaoImagem cotacaoImagem)
        {
            List<Object> param = new List<object>();
            DCTipoOperacao tipoOperacao;
            String query;

            // An object whose id is not found, even a non-negative one, is inserted under a fresh
            // id, so the id it carried is discarded.
            if (ExisteObraAnexo(cotacaoImagem.idCotacaoImagem))
            {
                tipoOperacao = DCTipoOperacao.ALTERACAO;
            }
            else
            {
                tipoOperacao = DCTipoOperacao.INSERSAO;
            }

            // The new id and date are set before the switch so that the INSERT parameters below
            // read them.
            if (tipoOperacao == DCTipoOperacao.INSERSAO)
            {
                // New ids come from the sequence registered under "OBRAANEXO". dataCadastro keeps
                // only the date part of the context's current time.
                cotacaoImagem.idCotacaoImagem = DralaTra.getInstance().getNextID("OBRAANEXO");
                // Date drops the time of day, so an image saved at 15:40 gets midnight of that
                // day.
                cotacaoImagem.dataCadastro = CRM_Mobile.Domain.Contexto.Instance.DataHoraAtual.Date;
            }

            switch (tipoOperacao)
            {
                case DCTipoOperacao.INSERSAO:
                    query = @"INSERT INTO COTACAOIMAGEM (IDCOTACAOIMAGEM, IDCOTACAO, IMAGEM, IMAGEMNOME, OBSERVACAO, DATACADASTRO)
                                                       VALUES (?,?,?,?,?,?)";
                    // Values are added in the order of the column list above, because the six
                    // question marks bind by position.
                    param.Add(cotacaoImagem.idCotacaoImagem);
                    param.Add(cotacaoImagem.idCotacao);
                    param.Add(cotacaoImagem.imagem);
                    param.Add(cotacaoImagem.imagemNome);
                    param.Add(cotacaoImagem.observacao);
                    param.Add(cotacaoImagem.dataCadastro);
                    // True only when Insert reports more than zero.
                    return Insert(query, param.ToArray(), true, true) > 0;

                case DCTipoOperacao.ALTERACAO:
                    query = @"UPDATE COTACAOIMAGEM SET
                                        IDCOTACAO = ?,
                                        IMAGEM = ?,
                                        IMAGEMNOME = ?,
                                        OBSERVACAO = ?
                                  WHERE IDCOTACAOIMAGEM = ?";

                    // The id goes last because it fills the WHERE placeholder, after the four SET
                    // values.
                    param.Add(cotacaoImagem.idCotacao);
                    param.Add(cotacaoImagem.imagem);
                    param.Add(cotacaoImagem.imagemNome);
                    param.Add(cotacaoImagem.observacao);
                    param.Add(cotacaoImagem.idCotacaoImagem);
                    // Success means Execute reported more than zero rows, so an id no longer in
                    // the table returns false.
                    return Execute(query, param, true) > 0;
                default:
                    return false;
            }
        }

        /// <summary>
        /// A false result from Delete becomes an exception, so callers see either true or an
        /// exception.
        /// </summary>
        internal Boolean Excluir(long idCotacaoImagem)
        {
            try
            {
                // Delete receives the table, its key column and the id to remove.
                if (!Delete("COTACAOIMAGEM", "IDCOTACAOIMAGEM", idCotacaoImagem, true))
                {
                    throw new Exception("Não foi possível excluir o arquivo.");
                }
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// -1 marks an image never saved and is treated as new without querying. Any other id is
        /// looked up by COUNT.
        /// </summary>
        Boolean ExisteObraAnexo(long idCotacaoImagem)
        {
            if (idCotacaoImagem == -1)
            {
                return false;
            }
            else
            {
                // COUNT is read as Decimal; any count above zero, duplicates included, means the
                // image exists.
                return ExecuteScalar<Decimal>(@"SELECT COUNT(1) FROM COTACAOIMAGEM WHERE IDCOTACAOIMAGEM = ?", idCotacaoImagem) > 0;
            }
        }
    }
}
