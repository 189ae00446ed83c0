/*
 * Loads and stores the analysis record of a request in SOLICITACAOANALISE, adding the analysing
 * user's name from USUARIO on read. SalvarOuAtualizar treats id -1 as new and takes a fresh id
 * from DralaTra. It then sends one shared parameter array to either the INSERT or the UPDATE, so
 * both statements depend on the same field order.
 */
using CRM_Mobile.Domain;
using com.pelnedex.crm.domain.solicitacao;
using System;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils.enuns;

namespace com.pelnedex.crm.arquitetura.repository.solicitacaoanalise
{
    public class SolicitacaoAnaliseRepository : Repository
    {
        private static SolicitacaoAnaliseRepository _Instance = null;
        public static SolicitacaoAnaliseRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new SolicitacaoAnaliseRepository();
                }
                return _Instance;
            }
        }

        public async Task<SolicitacaoAnalise> GetSolicitacaoAnaliseAsync(long IDSolicitacao)
        {
            // The INNER JOIN drops an analysis whose IDUSUARIO has no USUARIO row, so that request
            // reads as having no analysis. If several rows match, only the first returned is used;
            // if none match, the result is null.
            string sql = string.Format(@"SELECT  S.IDSOLICITACAOANALISE,
                                    S.IDSOLICITACAO,
                                    S.PROCEDENTE,
                                    S.IMPROCEDENTE,
                                    S.DESCRICAO,
                                    S.DATAHORACADASTRO,
                                    S.IDUSUARIO,
                                    USU.NOME AS NOMEUSUARIO
                               FROM SOLICITACAOANALISE S 
                                INNER JOIN USUARIO USU ON (USU.IDUSUARIO = S.IDUSUARIO)
                              WHERE S.IDSOLICITACAO = {0}", IDSolicitacao);

            var result = await SelectAsync<SolicitacaoAnalise>(sql);
            return result.FirstOrDefault();

        }

        public bool SalvarOuAtualizar(SolicitacaoAnalise solicitacaoAnalise)
        {
            object[] _params = null;

            // Any id other than -1 is assumed to exist already; the table is not queried first.
            DCTipoOperacao tipoOperacao = DCTipoOperacao.UPDATE;

            if (solicitacaoAnalise.IDSolicitacaoAnalise == -1)
            {
                // DataHoraCadastro is not set here, unlike the other repositories, so the new row
                // stores whatever creation time the caller put in the object.
                solicitacaoAnalise.IDSolicitacaoAnalise = DralaTra.getInstance().getNextID("SOLICITACAOANALISE");
                tipoOperacao = DCTipoOperacao.INSERT;
            }

            // One array serves both statements, so the id must be last: it is the last INSERT
            // column and also the UPDATE's WHERE value. For example, id 12 sits at position 7,
            // filling IDSolicitacaoAnalise on insert and WHERE IDSolicitacaoAnalise = 12 on
            // update. Reordering either statement without changing this array would put values in
            // the wrong columns.
            _params = new object[]{solicitacaoAnalise.IDSolicitacao, 
                                   solicitacaoAnalise.IDUsuario, 
                                   solicitacaoAnalise.Improcedente,
                                   solicitacaoAnalise.Procedente,
                                   solicitacaoAnalise.DataHoraCadastro, 
                                   solicitacaoAnalise.Descricao,
                                   solicitacaoAnalise.IDSolicitacaoAnalise};

            switch (tipoOperacao)
            {
                case DCTipoOperacao.INSERT:
                    {
                        return Insert(@"INSERT INTO 
                                    SOLICITACAOANALISE (IDSolicitacao, 
                                             IDUsuario, 
                                             Improcedente, 
                                             Procedente, 
                                             DataHoraCadastro, 
                                             Descricao,
                                             IDSolicitacaoAnalise)
                                    VALUES (?,?,?,?,?,?,?)", _params, true) > 0;
                    }

                case DCTipoOperacao.UPDATE:
                    {
                        // Every column is rewritten from the object, including the request, the
                        // user and the creation time.
                        return Execute(@"UPDATE SOLICITACAOANALISE SET
                                        IDSolicitacao = ?,
                                        IDUsuario = ?,
                                        Improcedente = ?,
                                        Procedente = ?,
                                        DataHoraCadastro = ?,
                                        Descricao = ?
                                  WHERE IDSolicitacaoAnalise = ?", _params, true) > 0;
                    }
            }

            return false;
        }
    }
}
