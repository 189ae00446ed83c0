/*
 * Keeps a partner's guarantors in the PARCEIROAVALISTA table: it lists them by partner, saves one
 * and deletes one. Salvar picks insert or update from the ID; 0 means new and draws an ID from
 * DralaTra. It also reshapes the guarantor and spouse CPF fields according to TipoDocumento using
 * the RegexCPF field. The current context time is stamped as the creation or change date. Excluir
 * removes a single guarantor by its own ID.
 */
using com.pelnedex.crm.domain.parceiroavalista;
using com.pelnedex.crm.arquitetura.repository;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace CRM_Mobile.Data.com.pelnedex.arquitetura.repository.parceiroavalista
{
    public class ParceiroAvalistaRepository : Repository
    {

        private static ParceiroAvalistaRepository _Instance;

        /// <summary>
        /// Created lazily on first access and reused for every later call.
        /// </summary>
        public static ParceiroAvalistaRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new ParceiroAvalistaRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Returns every guarantor row whose IDPARCEIRO matches, in no stated order, including both
        /// the creation and change dates.
        /// </summary>
        public List<ParceiroAvalista> findAvalistas(Int64 idParceiro)
        {
            string sql = @"SELECT IDPARCEIRO,
                                   IDPARCEIROAVALISTA, 
                                   NOME, 
                                   IDSITUACAO,
                                   CPF, 
                                   MATRICULA, 
                                   NOMECONJUGE, 
                                   CPFCONJUGE, 
                                   TELEFONE,
                                   DATACRIADO, 
                                   DATAALTERADO,
                                   REGIMECASAMENTO,
                                   IDESTADOCIVIL,
                                   CHAVEERP,
                                   TIPOPESSOA,
                                   IDPARCEIROSELECIONADO
                                   FROM PARCEIROAVALISTA WHERE IDPARCEIRO = ?";

            return Select<ParceiroAvalista>(sql, idParceiro);
        }

        /// <summary>
        /// Metodo que faz salva avalista. 
        /// </summary>
        public bool Salvar(ParceiroAvalista avalista, int TipoDocumento)
        {
            // Update is the default; only an ID of 0 switches to insert below.
            global::com.pelnedex.crm.utils.enuns.DCTipoOperacao DCTipoOperacao = global::com.pelnedex.crm.utils.enuns.DCTipoOperacao.Update;

            if (avalista.IDParceiroAvalista == 0)
            {
                // The generated ID is written back into the object, so the caller holds the stored
                // ID after the call.
                avalista.IDParceiroAvalista = global::com.pelnedex.crm.arquitetura.cm.geral.DralaTra.getInstance().getNextID("PARCEIROAVALISTA");
                DCTipoOperacao = global::com.pelnedex.crm.utils.enuns.DCTipoOperacao.Insert;
            }
            // TipoDocumento 0 leaves only digits, so "123.456.789-09" becomes "12345678909".
            // TipoDocumento 1 keeps the dots and drops only hyphens, so "123.456.789-09" becomes
            // "123.456.78909". Any other value stores the text unchanged. For 0 and 1 the CPF must
            // not be null, since Regex.Replace throws ArgumentNullException on null input.
            avalista.CPF = TipoDocumento == 1 ? RegexCPF.Replace(avalista.CPF, "").Replace("-", String.Empty) : TipoDocumento == 0 ? RegexCPF.Replace(avalista.CPF, "").Replace(".", String.Empty).Replace("-", String.Empty) : avalista.CPF;
            // The spouse CPF follows the same rules, so a guarantor without a spouse still needs a
            // non-null CPFconjuge when TipoDocumento is 0 or 1.
            avalista.CPFconjuge = TipoDocumento == 1 ? RegexCPF.Replace(avalista.CPFconjuge, "").Replace("-", String.Empty) : TipoDocumento == 0 ? RegexCPF.Replace(avalista.CPFconjuge, "").Replace(".", String.Empty).Replace("-", String.Empty) : avalista.CPFconjuge;

            object[] param;

            switch (DCTipoOperacao)
            {
                case global::com.pelnedex.crm.utils.enuns.DCTipoOperacao.Insert:
                    // Values follow the INSERT column list one to one. RegimeCasamento is
                    // converted to int, and DataHoraAtual from the domain context fills
                    // DATACRIADO.
                    param = new object[]{avalista.IDParceiro, avalista.IDParceiroAvalista,avalista.Nome, avalista.CPF, avalista.Matricula,
                    avalista.NomeConjuge,avalista.CPFconjuge, Convert.ToInt32(avalista.RegimeCasamento), avalista.Telefone,
                    Domain.Contexto.Instance.DataHoraAtual, avalista.IDEstadoCivil,avalista.IDSituacao,avalista.TipoPessoa, avalista.IDParceiroSelecionado};

                    Insert(@"INSERT INTO PARCEIROAVALISTA
                                    (IDPARCEIRO, IDPARCEIROAVALISTA, NOME, CPF, MATRICULA, NOMECONJUGE, CPFCONJUGE, REGIMECASAMENTO, TELEFONE, DATACRIADO, IDESTADOCIVIL, IDSITUACAO, TIPOPESSOA, IDPARCEIROSELECIONADO)
                                    VALUES( ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)", param, true, true);
                    break;

                case global::com.pelnedex.crm.utils.enuns.DCTipoOperacao.Update:
                    // IDPARCEIRO is not in the SET list, so an update never moves a guarantor to
                    // another partner. DataHoraAtual fills DATAALTERADO, and the last value is the
                    // row ID for the WHERE clause.
                    param = new object[]{avalista.Nome, avalista.CPF, avalista.Matricula,avalista.NomeConjuge, avalista.CPFconjuge,
                    Convert.ToInt32(avalista.RegimeCasamento),avalista.Telefone,Domain.Contexto.Instance.DataHoraAtual,avalista.IDEstadoCivil, avalista.IDSituacao, avalista.TipoPessoa, avalista.IDParceiroSelecionado,
                    avalista.IDParceiroAvalista  };

                    Execute(@"UPDATE PARCEIROAVALISTA SET 
                                    NOME = ?,
                                    CPF = ?,
                                    MATRICULA = ?,
                                    NOMECONJUGE = ?,
                                    CPFCONJUGE  = ?,
                                    REGIMECASAMENTO = ?,
                                    TELEFONE = ?,
                                    DATAALTERADO = ?,
                                    IDESTADOCIVIL = ?,
                                    IDSITUACAO = ?,
                                    TIPOPESSOA = ?,
                                    IDPARCEIROSELECIONADO = ?
                                    WHERE IDPARCEIROAVALISTA = ?", param, true);
                    break;

            }

            // The results of Insert and Execute are not read, so every path that finishes returns
            // true.
            return true;
        }

        /// <summary>
        /// Metodo para excluir um parceiro avalista.
        /// </summary>
        public void Excluir(Int64 idAvalista)
        {
            // Deletes by the guarantor's own ID, not by partner, so other guarantors of the same
            // partner remain.
            object[] param = new object[] { idAvalista };

            Execute(@"DELETE FROM PARCEIROAVALISTA WHERE IDPARCEIROAVALISTA = ?", param, true);
        }

        /// <summary>
        /// Matches any character other than a digit, a dot or a hyphen. Replacing it with "" strips
        /// spaces, slashes and letters, so "123 456/7" becomes "1234567", while dots and hyphens
        /// are left for Salvar to handle per TipoDocumento.
        /// </summary>
        private Regex RegexCPF = new Regex(@"[^\d.-]");

    }
}
