/*
 * Reads and writes ADIANTAMENTOVIAGEM rows, each linking an advance (ADIANTAMENTO) to a trip
 * (IDVIAGEM) with its own VALOR. Reads join each link to its parent advance, so one
 * AdiantamentoViagem carries the advance's date, user and validity period along with the link's
 * trip and amount. Salvar takes the operation type from the caller and generates an id only on
 * insert. Remover deletes the links and then the parent advance, both by advance id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.adiantamento;
using com.pelnedex.crm.domain.adiantamentoviagem;
using com.pelnedex.crm.utils.enuns;
using System.Linq;
using System;
using SQLite;

namespace com.pelnedex.crm.arquitetura.repository.adiantamentoviagem
{
    public class AdiantamentoViagemRepository : Repository
    {
        /// <summary>
        /// Created on the first access of Instance and shared by all callers afterwards.
        /// </summary>
        private static AdiantamentoViagemRepository _Instance;

        public static AdiantamentoViagemRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new AdiantamentoViagemRepository();
                }

                return _Instance;
            }
        }

        /// <summary>
        /// SELECT 1 yields 1 for a matching row, so the result is true exactly when the returned
        /// scalar is above zero.
        /// </summary>
        public bool ExisteAdiantamentoViagem(long idAdiantamentoViagem)
        {
            var sql = @"SELECT 1 FROM ADIANTAMENTOVIAGEM AV WHERE AV.IDADIANTAMENTOVIAGEM = ?";

            return ExecuteScalar<int>(sql, idAdiantamentoViagem) > 0;
        }

        /// <summary>
        /// USING (IDADIANTAMENTO) makes the join column equal on both sides, so the two
        /// IDADIANTAMENTO aliases carry the same value. VALOR is the link's amount, not the
        /// advance's. Returns the first row, or the default when the id matches nothing.
        /// </summary>
        public async Task<AdiantamentoViagem> GetAdiantamentoViagem(long idAdiantamentoViagem)
        {
            var sql = $@"SELECT A.IDADIANTAMENTO AS IDADIANTAMENTO,
                                  A.DATA AS DATA,
                                  A.IDUSUARIO AS IDUSUARIO,
                                  A.DATAINICIOVIGENCIA AS DATAINICIOVIGENCIA,
                                  A.DATAFIMVIGENCIA AS DATAFIMVIGENCIA,
                                  AV.IDADIANTAMENTOVIAGEM AS IDADIANTAMENTOVIAGEM, 
                                  AV.IDADIANTAMENTO AS IDADIANTAMENTO, 
                                  AV.IDVIAGEM AS IDVIAGEM, 
                                  AV.VALOR AS VALOR
                               FROM ADIANTAMENTOVIAGEM AV
                              INNER JOIN ADIANTAMENTO A USING (IDADIANTAMENTO)
                              WHERE AV.IDADIANTAMENTOVIAGEM = ?";

            return (await SelectAsync<AdiantamentoViagem>(sql, idAdiantamentoViagem)).FirstOrDefault();
        }

        /// <summary>
        /// Returns every link for the trip together with its parent advance fields, oldest advance
        /// date first; a trip with no links gives an empty list.
        /// </summary>
        public async Task<List<AdiantamentoViagem>> GetAdiantamentoViagemPorViagem(long idViagem)
        {
            var sql = $@"SELECT A.IDADIANTAMENTO AS IDADIANTAMENTO,
                                  A.DATA AS DATA,
                                  A.IDUSUARIO AS IDUSUARIO,
                                  A.DATAINICIOVIGENCIA AS DATAINICIOVIGENCIA,
                                  A.DATAFIMVIGENCIA AS DATAFIMVIGENCIA,
                                  AV.IDADIANTAMENTOVIAGEM AS IDADIANTAMENTOVIAGEM, 
                                  AV.IDADIANTAMENTO AS IDADIANTAMENTO, 
                                  AV.IDVIAGEM AS IDVIAGEM, 
                                  AV.VALOR AS VALOR
                               FROM ADIANTAMENTOVIAGEM AV
                              INNER JOIN ADIANTAMENTO A USING (IDADIANTAMENTO)
                              WHERE IDVIAGEM = ?
                              ORDER BY A.DATA";

            return await SelectAsync<AdiantamentoViagem>(sql, idViagem);
        }

        /// <summary>
        /// On Inclusao, an id of -1 or 0 is replaced in place by the next ADIANTAMENTOVIAGEM value
        /// from DralaTra, and any other id is inserted as given: id 0 becomes a new id, while id 57
        /// is kept. On Alteracao, the row with that id is updated. Any other operation type writes
        /// nothing and returns true.
        /// </summary>
        public Boolean Salvar(AdiantamentoViagem adiantamentoViagem, DCTipoOperacao TipoOperacao)
        {
            var parametros = new List<object>();
            string sql = string.Empty;

            // Gerar sequência
            if (TipoOperacao == DCTipoOperacao.Inclusao)
            {
                if (adiantamentoViagem.idAdiantamentoViagem == -1 || adiantamentoViagem.idAdiantamentoViagem == 0)
                {
                    adiantamentoViagem.idAdiantamentoViagem = DralaTra.getInstance().getNextID("ADIANTAMENTOVIAGEM");
                }
            }

            switch (TipoOperacao)
            {
                case DCTipoOperacao.Inclusao:
                    sql = @"INSERT 
                                       INTO ADIANTAMENTOVIAGEM(IDADIANTAMENTOVIAGEM, 
                                                               IDADIANTAMENTO, 
                                                               IDVIAGEM, 
                                                               VALOR)
                                     VALUES (?,?,?,?)";
                    parametros.Add(adiantamentoViagem.idAdiantamentoViagem);
                    parametros.Add(adiantamentoViagem.idAdiantamento);
                    parametros.Add(adiantamentoViagem.idViagem);
                    parametros.Add(adiantamentoViagem.valor);

                    return Insert(sql, parametros.ToArray()) > 0;

                case DCTipoOperacao.Alteracao:
                    sql = @"UPDATE ADIANTAMENTOVIAGEM
                                        SET IDADIANTAMENTO = ?, 
                                            IDVIAGEM = ?, 
                                            VALOR = ?
                                      WHERE IDADIANTAMENTOVIAGEM = ?";

                    parametros.Add(adiantamentoViagem.idAdiantamento);
                    parametros.Add(adiantamentoViagem.idViagem);
                    parametros.Add(adiantamentoViagem.valor);
                    // Added last because it binds the WHERE placeholder after the three SET
                    // values.
                    parametros.Add(adiantamentoViagem.idAdiantamentoViagem);

                    return Execute(sql, parametros.ToArray(), true) > 0;
            }

            return true;
        }

        /// <summary>
        /// The parameter is an advance id, not a link id. All links of that advance are deleted
        /// first, then the advance itself. Because of &amp;&amp;, the advance is deleted only when
        /// the link delete returns true, and the result is true only if both deletes do.
        /// </summary>
        public Boolean Remover(Int64 idAdiantamento)
        {
            return Delete("ADIANTAMENTOVIAGEM", "IDADIANTAMENTO", idAdiantamento) && Delete("ADIANTAMENTO", "IDADIANTAMENTO", idAdiantamento);
        }
    }
}
