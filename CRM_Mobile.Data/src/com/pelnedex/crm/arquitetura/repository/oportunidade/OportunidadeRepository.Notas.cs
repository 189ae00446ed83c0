/*
 * Stores opportunities and their notes in the local database using parameterized SQL with
 * positional ? placeholders, as one part of the partial OportunidadeRepository. Salvar checks the
 * required foreign keys first. On insert it writes a row with a fresh id and the context's current
 * time, then records history and saves child products and machines. On update it reads the stored
 * row before changing it, so history can be built from the old and new values. The note methods
 * read notes joined to user names, insert with id, time and user taken from context, edit only the
 * text, and delete by id; 0 or false signals that nothing was written.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.contracts.oportunidade;
using com.pelnedex.crm.domain.oportunidade;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.utils.enuns;
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.domain;
using CRM_Mobile.Domain;

namespace com.pelnedex.crm.arquitetura.repository.oportunidade
{
    public partial class OportunidadeRepository : Repository<Oportunidade>, IOportunidadeRepository
    {
        #region Métodos

        /// <summary>
        /// Inseri uma nova oportunidade.
        /// Retorna 0 em caso de erro.
        /// </summary>
        /// <param name="oportunidade"></param>
        /// <param name="operacao"></param>
        /// <returns></returns>
        public long Salvar(Oportunidade oportunidade, DCTipoOperacao operacao)
        {
            #region Valida parâmetros

            // IDContato is optional: null passes, but an explicit 0 is rejected. The motive and
            // status ids below follow the same rule, while local, partner, stage and user must be
            // non-zero.
            if (oportunidade.IDContato != null && oportunidade.IDContato == 0)
                throw new Exception("Contato inválido!");

            if (oportunidade.IDLocal == 0)
                throw new Exception("Local inválido!");

            if (oportunidade.IDParceiro == 0)
                throw new Exception("Parceiro inválido!");

            if (oportunidade.IDOportunidade_Funil_Etapa == 0)
                throw new Exception("Etapa inválida!");

            if (oportunidade.IDUsuario == 0)
                throw new Exception("Usuário inválido!");

            if (oportunidade.IDOportunidade_Motivo != null && oportunidade.IDOportunidade_Motivo == 0)
                throw new Exception("Motivo inválido!");

            if (oportunidade.IDOportunidade_Tipo_Status != null && oportunidade.IDOportunidade_Tipo_Status == 0)
                throw new Exception("Situação inválida!");

            #endregion

            // Only Inserir and Alterar are handled. Any other operation reaches default and
            // returns 0 without touching the database, although the validation above has already
            // run and may have thrown.
            switch (operacao)
            {
                case DCTipoOperacao.Inserir:

                    // The id is taken before the INSERT and reused for the history entry and every
                    // child row, so all of them point at the same opportunity.
                    long id = DralaTra.getInstance().getNextID("OPORTUNIDADE");
                    
                    // Values are positional: their order must match the 25 columns of the INSERT
                    // one to one, so adding a column means adding a value at the same position and
                    // one more ? placeholder.
                    List<object> parms = new List<object>();
                    parms.Add(id);
                    parms.Add(oportunidade.IDParceiro);
                    parms.Add(oportunidade.IDContato);
                    parms.Add(oportunidade.IDOportunidade_Funil_Etapa);
                    parms.Add(oportunidade.Descricao);
                    parms.Add(oportunidade.Valor);
                    // DATAHORA is stamped with the context's current time rather than a value from
                    // the object, and the UPDATE below leaves this column untouched.
                    parms.Add(Contexto.Instance.DataHoraAtual);
                    parms.Add(oportunidade.DataFechamentoEsperada);
                    parms.Add(oportunidade.Situacao);
                    parms.Add(oportunidade.IDUsuario);
                    parms.Add(oportunidade.ProbabilidadeDeFechamento);
                    parms.Add(oportunidade.IDLocal);
                    parms.Add(oportunidade.IDOportunidade_Motivo);
                    parms.Add(oportunidade.DescricaoMotivoNaoFechamento);
                    parms.Add(oportunidade.DataPrevisaoFaturamento);
                    parms.Add(oportunidade.IDOportunidade_Tipo_Status);
                    parms.Add(oportunidade.DataTipoStatus);
                    // The IDFILIAL value comes from the mobile context, not from the opportunity
                    // being saved.
                    parms.Add(MobileContext.Instance.getIdFilial());
                    parms.Add(oportunidade.Codigo);
                    parms.Add(oportunidade.TipoDeMaquina);
                    parms.Add(oportunidade.DataOportunidadeGanha);
                    parms.Add(oportunidade.DataOportunidadePerdida);
                    parms.Add(oportunidade.IDRevenda);
                    parms.Add(oportunidade.TelefoneVendedorRevenda);
                    parms.Add(oportunidade.VendedorRevenda);

                    int rows = this.Insert(@"INSERT
                                                   INTO OPORTUNIDADE (IDOPORTUNIDADE,
                                                                      IDPARCEIRO,
                                                                      IDCONTATO,
                                                                      IDOPORTUNIDADE_FUNIL_ETAPA,
                                                                      DESCRICAO,
                                                                      VALOR,
                                                                      DATAHORA,
                                                                      DATAFECHAMENTOESPERADA,
                                                                      SITUACAO,
                                                                      IDUSUARIO,
                                                                      PERC_PROBABILIDADE_FECHAMENTO,
                                                                      IDLOCAL,
                                                                      IDOPORTUNIDADE_MOTIVO,
                                                                      DESCRICAOMOTIVONAOFECHAMENTO,
                                                                      DATAPREVISAODEFATURAMENTO,
                                                                      IDOPORTUNIDADE_TIPO_STATUS,
                                                                      DATAOPORTUNIDADE_TIPO_STATUS,
                                                                      IDFILIAL,
                                                                      CODIGO,
                                                                      TIPODEMAQUINA,
                                                                      DATAOPORTUNIDADEGANHA,
                                                                      DATAOPORTUNIDADEPERDIDA,
                                                                      IDREVENDA,
                                                                      TELEFONEVENDEDORREVENDA,
                                                                      VENDEDORREVENDA)
                                                 VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)",
                                                 parms.ToArray(), true, true);
                    // History and children are written only when exactly one row was inserted.
                    // Children are saved after the parent row exists and reference it through the
                    // new id.
                    if (rows == 1)
                    {
                        InsertHistorico(id, TipoOperacaoOportunidade.Inserir, "", oportunidade.Descricao, null);

                        if (oportunidade.Produtos != null)
                        {
                            foreach (Oportunidade_Produto item in oportunidade.Produtos)
                            {
                                // Each product is linked to the new id before saving, replacing
                                // whatever IDOportunidade it carried; machines below get the same
                                // treatment.
                                item.IDOportunidade = id;
                                SalvarProdutoOportunidade(item, DCTipoOperacao.Inserir);
                            }
                        }

                        if (oportunidade.Maquinas != null)
                        {
                            foreach (OportunidadeMaquina item in oportunidade.Maquinas)
                            {
                                item.IDOportunidade = id;
                                SalvarMaquinaOportunidade(item, DCTipoOperacao.Inserir);
                            }
                        }
                    }

                    // Returns 0 when no row was inserted and otherwise the new id; for example
                    // rows 1 with id 57 returns 57. A count other than 0 or 1 would still return
                    // the id but skip history and children.
                    if (rows == 0)
                        return 0;
                    else
                        return id;

                case DCTipoOperacao.Alterar:
                    // The stored opportunity is read before the UPDATE so oprt holds the previous
                    // values; reading it afterwards would give the new ones. FirstOrDefault yields
                    // null when no row matches the id.
                    Oportunidade oprt = GetOportunidades2(-1, -1, oportunidade.IDOportunidade, false).FirstOrDefault();

                    // 24 values: the 23 SET columns in order, followed by IDOportunidade for the
                    // WHERE clause, which must stay last.
                    List<object> parms1 = new List<object>();
                    parms1.Add(oportunidade.IDParceiro);
                    parms1.Add(oportunidade.IDContato);
                    parms1.Add(oportunidade.IDOportunidade_Funil_Etapa);
                    parms1.Add(oportunidade.Descricao);
                    parms1.Add(oportunidade.Valor);
                    //Essa data não deve ser alterada na edição!
                    parms1.Add(oportunidade.DataFechamentoEsperada);
                    parms1.Add(oportunidade.Situacao);
                    parms1.Add(oportunidade.IDUsuario);
                    parms1.Add(oportunidade.ProbabilidadeDeFechamento);
                    parms1.Add(oportunidade.IDLocal);
                    parms1.Add(oportunidade.IDOportunidade_Motivo);
                    parms1.Add(oportunidade.DescricaoMotivoNaoFechamento);
                    parms1.Add(oportunidade.DataPrevisaoFaturamento);
                    parms1.Add(oportunidade.IDOportunidade_Tipo_Status);
                    parms1.Add(oportunidade.DataTipoStatus);
                    parms1.Add(MobileContext.Instance.getIdFilial());
                    parms1.Add(oportunidade.Codigo);
                    parms1.Add(oportunidade.TipoDeMaquina);
                    parms1.Add(oportunidade.DataOportunidadeGanha);
                    parms1.Add(oportunidade.DataOportunidadePerdida);
                    parms1.Add(oportunidade.IDRevenda);
                    parms1.Add(oportunidade.TelefoneVendedorRevenda);
                    parms1.Add(oportunidade.VendedorRevenda);
                    parms1.Add(oportunidade.IDOportunidade);

                    int rows1 = this.Execute(@"UPDATE OPORTUNIDADE
                                                     SET IDPARCEIRO = ?,
                                                         IDCONTATO = ?,
                                                         IDOPORTUNIDADE_FUNIL_ETAPA = ?,
                                                         DESCRICAO = ?,
                                                         VALOR = ?,
                                                         DATAFECHAMENTOESPERADA = ?,
                                                         SITUACAO = ?,
                                                         IDUSUARIO = ?,
                                                         PERC_PROBABILIDADE_FECHAMENTO = ?,
                                                         IDLOCAL = ?,
                                                         IDOPORTUNIDADE_MOTIVO = ?,
                                                         DESCRICAOMOTIVONAOFECHAMENTO = ?,
                                                         DATAPREVISAODEFATURAMENTO = ?,
                                                         IDOPORTUNIDADE_TIPO_STATUS = ?,
                                                         DATAOPORTUNIDADE_TIPO_STATUS = ?,
                                                         IDFILIAL = ?,
                                                         CODIGO = ?,
                                                         TIPODEMAQUINA = ?,
                                                         DATAOPORTUNIDADEGANHA = ?,
                                                         DATAOPORTUNIDADEPERDIDA = ?,
                                                         IDREVENDA = ?,
                                                         TELEFONEVENDEDORREVENDA = ?,
                                                         VENDEDORREVENDA = ?
                                                   WHERE IDOPORTUNIDADE = ?", parms1.ToArray(), true);
                    // Change history is generated only when exactly one row was updated, from the
                    // pre-update snapshot oprt and the incoming object.
                    if (rows1 == 1)
                    {
                        GeraHistoricoAlteracao(oportunidade.IDOportunidade, oprt, oportunidade, false);
                    }

                    // Alterar returns the affected row count, not the id, so a successful edit
                    // yields 1 whatever the opportunity's id is.
                    return rows1;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Retorna uma nota de uma oportunidade.
        /// </summary>
        /// <param name="IDNota"></param>
        /// <returns></returns>
        public Oportunidade_Nota GetNota(long IDNota)
        {
            // Id 0 yields a new empty note rather than null, while an unknown non-zero id yields
            // null from FirstOrDefault.
            if (IDNota == 0)
                return new Oportunidade_Nota();

            // The LEFT JOIN keeps notes whose user row is missing, with USUARIO then null; the
            // single ? is bound to IDNota.
            return Select<Oportunidade_Nota>(@"SELECT A.IDOPORTUNIDADE_NOTA,
                                                     A.IDOPORTUNIDADE,
                                                     A.DESCRICAO,
                                                     A.DATAHORA,
                                                     A.IDUSUARIO,
                                                     B.NOME AS USUARIO
                                                FROM OPORTUNIDADE_NOTA A
                                                LEFT JOIN USUARIO B ON B.IDUSUARIO = A.IDUSUARIO
                                               WHERE A.IDOPORTUNIDADE_NOTA = ?",
                                               IDNota, "").FirstOrDefault();
        }

        /// <summary>
        /// Retorna as notas de uma oportunidade.
        /// </summary>
        /// <param name="IDOportunidade"></param>
        /// <returns></returns>
        public List<Oportunidade_Nota> GetNotasOportunidade(long IDOportunidade)
        {
            //retorna caso o ID da oportunidade seja vazio
            if (IDOportunidade == 0)
                return new List<Oportunidade_Nota>();

            // Same projection as GetNota, filtered by opportunity. With no ORDER BY, the list
            // comes back in whatever order the database returns.
            return Select<Oportunidade_Nota>(@"SELECT A.IDOPORTUNIDADE_NOTA,
                                                     A.IDOPORTUNIDADE,
                                                     A.DESCRICAO,
                                                     A.DATAHORA,
                                                     A.IDUSUARIO,
                                                     B.NOME AS USUARIO
                                                FROM OPORTUNIDADE_NOTA A
                                                LEFT JOIN USUARIO B ON B.IDUSUARIO = A.IDUSUARIO
                                               WHERE A.IDOPORTUNIDADE = ?", 
                                               IDOportunidade, "");
        }

        /// <summary>
        /// Saves a note and returns true only when exactly one row was affected; operations other
        /// than Inserir and Alterar return false without a database call.
        /// </summary>
        public bool SalvarNota(Oportunidade_Nota _NotaOportunidade, DCTipoOperacao Operacao)
        {
            switch (Operacao)
            {
                case DCTipoOperacao.Inserir:

                    List<object> parms = new List<object>();
                    // Id, timestamp and user come from DralaTra and the contexts, so only
                    // IDOportunidade and Descricao are read from the note on insert; the order
                    // matches the column list.
                    parms.Add(DralaTra.getInstance().getNextID("OPORTUNIDADE_NOTA"));
                    parms.Add(_NotaOportunidade.IDOportunidade);
                    parms.Add(Contexto.Instance.DataHoraAtual);
                    parms.Add(MobileContext.Instance.getIdUsuario());
                    parms.Add(_NotaOportunidade.Descricao);

                    return Insert(@"INSERT
                                      INTO OPORTUNIDADE_NOTA (IDOPORTUNIDADE_NOTA,
                                                              IDOPORTUNIDADE,
                                                              DATAHORA,
                                                              IDUSUARIO,
                                                              DESCRICAO)
                                    VALUES (?,?,?,?,?)", parms.ToArray(), true, true) == 1;

                case DCTipoOperacao.Alterar:

                    // parms was declared in the Inserir case but is scoped to the whole switch, so
                    // it is reassigned here. Only DESCRICAO changes; the note's opportunity, user
                    // and time are kept.
                    parms = new List<object>();
                    parms.Add(_NotaOportunidade.Descricao);
                    parms.Add(_NotaOportunidade.IDOportunidade_Nota);

                    return Execute(@"UPDATE OPORTUNIDADE_NOTA
                                        SET DESCRICAO = ?
                                      WHERE IDOPORTUNIDADE_NOTA = ?", parms.ToArray(), true) == 1;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Deletes by id and returns true only when exactly one row was removed, so an unknown id
        /// gives false. Unlike Salvar, the note methods write no history entry.
        /// </summary>
        public bool RemoverNota(long IDNota)
        {
            return Execute(@"DELETE 
                               FROM OPORTUNIDADE_NOTA
                              WHERE IDOPORTUNIDADE_NOTA = ?", IDNota, true) == 1;
        }
        #endregion
    }
}
