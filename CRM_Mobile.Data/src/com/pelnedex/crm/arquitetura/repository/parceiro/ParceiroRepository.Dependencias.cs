/*
 * Reads and writes a partner's child records (attached images, consultant links, channel client
 * links and sócios), plus the partner row itself and the contact list used in service. All of it
 * goes through positional SQL on the shared Repository base. Each insert first asks
 * DralaTra.getInstance().getNextID for a key for its table and returns 0 without inserting when
 * that key is 0. Updates and deletes go through Execute and are keyed on the child row's own id.
 * Reads bind values in the order of the ? marks. GetContatosAtendimento alone assembles SQL text:
 * it merges a configuration filter and procedure texts taken from enum attributes into a UNION
 * query, then writes the partner and user ids into that text before running it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.contracts.parceiro;
using com.pelnedex.crm.domain.contato;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.parceiroconsultoria;
using com.pelnedex.crm.domain.parceirocanal;
using com.pelnedex.crm.domain.parceiroimagem;
using com.pelnedex.crm.domain.parceirosocio;
using com.pelnedex.crm.utils.enuns;
using CRM_Mobile.Domain;
using System.Threading.Tasks;
using static com.pelnedex.crm.utils.enuns.Attributes;

namespace com.pelnedex.crm.arquitetura.repository.parceiro
{
    public partial class ParceiroRepository : Repository<Parceiro>, IParceiroRepository
    {
        #region Anexos

        /// <summary>
        /// Fetches an image row by its own key. It reads every column that insertParceiroImagem
        /// writes except DATACADASTRO, so the creation time is not part of this result.
        /// </summary>
        public List<ParceiroImagem> GetParceiroImagemPorID(long IDParceiroImagem)
        {
            var query = @"SELECT 
                                    PI.IDPARCEIROIMAGEM AS IDPARCEIROIMAGEM,
                                    PI.IDPARCEIRO AS IDPARCEIRO,
                                    PI.IMAGEM AS IMAGEM,
                                    PI.IMAGEMNOME AS IMAGEMNOME,
                                    PI.OBSERVACAO AS OBSERVACAO,
                                    PI.DATAMODIFICACAO AS DATAMODIFICACAO,
                                    PI.IDCATEGORIADOCUMENTOS AS IDCATEGORIADOCUMENTOS,
                                    PI.VALIDADE AS VALIDADE
                                FROM PARCEIROIMAGEM PI
                                    WHERE PI.IDPARCEIROIMAGEM = ? ";

            // The id binds to the single ? in the WHERE clause. A key with no row gives an empty
            // list rather than null.
            return Select<ParceiroImagem>(query, new object[] { IDParceiroImagem });
        }

        /// <summary>
        /// Inserts a new image row and returns the Insert result, or 0 when getNextID yields 0. The
        /// new key is kept only in the local id and is not written back to parceiroImagem. By
        /// contrast, insertParceiroConsultoria and insertParceiroSocio store the key on the entity.
        /// </summary>
        public int insertParceiroImagem(ParceiroImagem parceiroImagem)
        {
            // The key is requested by table name, so the string must name the table this method
            // inserts into. A key of 0 is treated by the check below as no key available.
            long id = DralaTra.getInstance().getNextID("PARCEIROIMAGEM");

            // Values follow the column list of the INSERT: key, partner, image, name,
            // DATACADASTRO, note, DATAMODIFICACAO, category, validity. Both timestamps are read
            // from Contexto.Instance.DataHoraAtual, so a new row starts with its creation and
            // modification times taken from that same property. Moving one element shifts every
            // later value into the wrong column.
            var parametros = new object[] { id,
                                            parceiroImagem.idParceiro,
                                            parceiroImagem.imagem,
                                            parceiroImagem.imagemNome,
                                            Contexto.Instance.DataHoraAtual,
                                            parceiroImagem.observacao,
                                            Contexto.Instance.DataHoraAtual,
                                            parceiroImagem.IDCategoriaDocumentos,
                                            parceiroImagem.Validade
                                          };
            
            // Checked after the array is built; when the key is 0 the array is discarded and no
            // row with key 0 is written.
            if (id.Equals(0))
                return 0;

            return Insert("INSERT INTO PARCEIROIMAGEM (IDPARCEIROIMAGEM, IDPARCEIRO, IMAGEM, IMAGEMNOME, DATACADASTRO, OBSERVACAO, DATAMODIFICACAO, IDCATEGORIADOCUMENTOS, VALIDADE) VALUES(?,?,?,?,?,?,?,?,?)", parametros, true, true);
        }

        /// <summary>
        /// Overwrites the content, name, note, category and validity of the row matched by
        /// idParceiroImagem, then returns the Execute result. IDPARCEIRO and DATACADASTRO are not
        /// in the SET list, so an image stays with its partner and keeps its creation time.
        /// </summary>
        public int updateParceiroImagem(ParceiroImagem parceiroImagem)
        {
            // The timestamp is stored on the passed object first, so after the call the caller's
            // object holds the same modification time that was written.
            parceiroImagem.DataModificacao = Contexto.Instance.DataHoraAtual;

            // The key comes last because it binds the ? of the WHERE clause, which follows the six
            // SET placeholders.
            var parametros = new object[] { parceiroImagem.imagem,
                                            parceiroImagem.imagemNome,
                                            parceiroImagem.observacao,
                                            parceiroImagem.DataModificacao,
                                            parceiroImagem.IDCategoriaDocumentos,
                                            parceiroImagem.Validade,
                                            parceiroImagem.idParceiroImagem };

            return Execute("UPDATE PARCEIROIMAGEM SET IMAGEM = ?, IMAGEMNOME = ?, OBSERVACAO = ?, DATAMODIFICACAO = ?, IDCATEGORIADOCUMENTOS = ? , VALIDADE = ? WHERE IDPARCEIROIMAGEM = ?", parametros);
        }

        /// <summary>
        /// Deletes by image key only; a key that matches no row deletes nothing.
        /// </summary>
        public int deleteParceiroImagem(long idParceiroImagem)
        {
            return Execute("DELETE FROM PARCEIROIMAGEM WHERE IDPARCEIROIMAGEM = ?", new object[] { idParceiroImagem });
        }

        #endregion

        #region Consultoria
        /// <summary>
        /// Links a consultant partner to a partner. The generated key is written to
        /// parceiroConsultoria.idParceiroConsultoria before the check, so even when 0 is returned
        /// the object's key has been overwritten with 0.
        /// </summary>
        public int insertParceiroConsultoria(ParceiroConsultoria parceiroConsultoria)
        {
            parceiroConsultoria.idParceiroConsultoria = DralaTra.getInstance().getNextID("PARCEIROCONSULTORIA");

            var parametros = new object[] { parceiroConsultoria.idParceiroConsultoria,
                                            parceiroConsultoria.idParceiro,
                                            parceiroConsultoria.idParceiroConsultor
                                          };

            // A key of 0 stops here, before the INSERT, and the method returns 0.
            if (parceiroConsultoria.idParceiroConsultoria.Equals(0))
                return 0;

            return Insert("INSERT INTO PARCEIROCONSULTORIA (IDPARCEIROCONSULTORIA, IDPARCEIRO, IDPARCEIROCONSULTOR) VALUES(?,?,?)", parametros, true, true);
        }

        /// <summary>
        /// Both partner ids are in the SET list, so either side of the link can be reassigned. The
        /// row is found by idParceiroConsultoria, which must already be set on the object and binds
        /// the last ?.
        /// </summary>
        public int updateParceiroConsultoria(ParceiroConsultoria parceiroConsultoria)
        {
            var parametros = new object[] { parceiroConsultoria.idParceiro,
                                            parceiroConsultoria.idParceiroConsultor,
                                            parceiroConsultoria.idParceiroConsultoria };

            return Execute("UPDATE PARCEIROCONSULTORIA SET IDPARCEIRO = ?, IDPARCEIROCONSULTOR = ? WHERE IDPARCEIROCONSULTORIA = ?", parametros);
        }

        /// <summary>
        /// The argument is compared with IDPARCEIROCONSULTORIA, so this removes the one link row
        /// with that key, not every link of a partner.
        /// </summary>
        public int deleteParceiroConsultoria(long IDParceiro)
        {
            return Execute("DELETE FROM PARCEIROCONSULTORIA WHERE IDPARCEIROCONSULTORIA = ?", new object[] { IDParceiro });
        }

        /// <summary>
        /// Lists the consultant links of one partner. The INNER JOIN reaches the consultant's own
        /// PARCEIRO row through IDPARCEIROCONSULTOR to read its name as NOMEPARCEIRO. A link whose
        /// consultant id has no PARCEIRO row is therefore left out.
        /// </summary>
        public List<ParceiroConsultoria> GetParceiroConsultoria(long IDParceiro)
        {
            var query = @"SELECT 
                                    PC.IDPARCEIROCONSULTORIA AS IDPARCEIROCONSULTORIA,
                                    PC.IDPARCEIRO AS IDPARCEIRO,
                                    PC.IDPARCEIROCONSULTOR AS IDPARCEIROCONSULTOR,
                                    P.NOME AS NOMEPARCEIRO
                                FROM PARCEIROCONSULTORIA PC
                                INNER JOIN PARCEIRO P ON P.IDPARCEIRO = PC.IDPARCEIROCONSULTOR
                                    WHERE PC.IDPARCEIRO = ? ";

            return Select<ParceiroConsultoria>(query, new object[] { IDParceiro });
        }

        /// <summary>
        /// Looks up one link by its own key without the join, so NOMEPARCEIRO is not selected here;
        /// the consultant name is read only by GetParceiroConsultoria. An unknown key gives an
        /// empty list.
        /// </summary>
        public List<ParceiroConsultoria> GetParceiroConsultoriaPorID(long IDParceiroConsultoria)
        {
            var query = @"SELECT 
                                    PC.IDPARCEIROCONSULTORIA AS IDPARCEIROCONSULTORIA,
                                    PC.IDPARCEIRO AS IDPARCEIRO,
                                    PC.IDPARCEIROCONSULTOR AS IDPARCEIROCONSULTOR
                                FROM PARCEIROCONSULTORIA PC
                                    WHERE PC.IDPARCEIROCONSULTORIA = ? ";

            return Select<ParceiroConsultoria>(query, new object[] { IDParceiroConsultoria });
        }

        #endregion

        #region Canal
        /// <summary>
        /// Lists the channel rows of a partner, joining PARCEIRO on IDPARCEIROCLIENTE to read the
        /// client's name as NOMECLIENTE. Because the join is INNER, rows whose client id has no
        /// PARCEIRO row drop out.
        /// </summary>
        public List<ParceiroCanal> GetParceiroCanal(long IDParceiro)
        {
            var query = @"SELECT 
                                    PC.IDPARCEIROCANAL AS IDPARCEIROCANAL,
                                    PC.IDPARCEIRO AS IDPARCEIRO,
                                    PC.IDPARCEIROCLIENTE AS IDPARCEIROCLIENTE,
                                    P.NOME AS NOMECLIENTE
                                FROM PARCEIROCANAL PC
                                INNER JOIN PARCEIRO P ON P.IDPARCEIRO = PC.IDPARCEIROCLIENTE
                                    WHERE PC.IDPARCEIRO = ? ";

            return Select<ParceiroCanal>(query, new object[] { IDParceiro });
        }

        /// <summary>
        /// Single-row lookup by IDPARCEIROCANAL with no join, so NOMECLIENTE is not read.
        /// </summary>
        public List<ParceiroCanal> GetParceiroCanalPorID(long IDParceiroCanal)
        {
            var query = @"SELECT 
                                    PC.IDPARCEIROCANAL AS IDPARCEIROCANAL,
                                    PC.IDPARCEIRO AS IDPARCEIRO,
                                    PC.IDPARCEIROCLIENTE AS IDPARCEIROCLIENTE
                                FROM PARCEIROCANAL PC
                                    WHERE PC.IDPARCEIROCANAL = ? ";

            return Select<ParceiroCanal>(query, new object[] { IDParceiroCanal });
        }

        #endregion

        #region Canal
        /// <summary>
        /// Follows the same flow as insertParceiroImagem. The key stays in the local id and is not
        /// written back to parceiroCanal. A key of 0 returns 0 without running the INSERT.
        /// </summary>
        public int insertParceiroCanal(ParceiroCanal parceiroCanal)
        {
            long id = DralaTra.getInstance().getNextID("PARCEIROCANAL");

            var parametros = new object[] { id,
                                            parceiroCanal.idParceiro,
                                            parceiroCanal.idParceiroCliente
                                          };

            if (id.Equals(0))
                return 0;

            return Insert("INSERT INTO PARCEIROCANAL (IDPARCEIROCANAL, IDPARCEIRO, IDPARCEIROCLIENTE) VALUES(?,?,?)", parametros, true, true);
        }

        /// <summary>
        /// Both ids are in the SET list, so the row can be moved to another partner or client.
        /// idParceiroCanal selects the row and binds the final ?.
        /// </summary>
        public int updateParceiroCanal(ParceiroCanal parceiroCanal)
        {
            var parametros = new object[] { parceiroCanal.idParceiro,
                                            parceiroCanal.idParceiroCliente,
                                            parceiroCanal.idParceiroCanal };

            return Execute("UPDATE PARCEIROCANAL SET IDPARCEIRO = ?, IDPARCEIROCLIENTE = ? WHERE IDPARCEIROCANAL = ?", parametros);
        }

        /// <summary>
        /// Removes one row by IDPARCEIROCANAL; the argument is that row key.
        /// </summary>
        public int deleteParceiroCanal(long IDParceiro)
        {
            return Execute("DELETE FROM PARCEIROCANAL WHERE IDPARCEIROCANAL = ?", new object[] { IDParceiro });
        }

        #endregion

        #region Socio

        /// <summary>
        /// Lists the sócios of a partner, reading ten columns including DATASAIDA and
        /// PESSOAPOLITICAMENTEEXPOSTA. The join to PARCEIRO adds no columns. It only limits the
        /// rows to sócios whose owning partner row exists.
        /// </summary>
        public List<ParceiroSocio> GetParceiroSocio(long IDParceiro)
        {
            var query = @"SELECT 
                                    PC.IDPARCEIROSOCIO AS IDPARCEIROSOCIO,
                                    PC.NOME AS NOME,
                                    PC.CPFCNPJ AS CPFCNPJ,
                                    PC.CARGO AS CARGO,
                                    PC.DATAENTRADA AS DATAENTRADA,
                                    PC.PARTICIPACAO AS PARTICIPACAO,
                                    PC.IDPARCEIRO AS IDPARCEIRO,
                                    PC.IDTIPOPESSOA AS IDTIPOPESSOA,
                                    PC.DATASAIDA AS DATASAIDA,
                                    PC.PESSOAPOLITICAMENTEEXPOSTA AS PESSOAPOLITICAMENTEEXPOSTA
                                FROM PARCEIROSOCIO PC
                                INNER JOIN PARCEIRO P ON P.IDPARCEIRO = PC.IDPARCEIRO
                                    WHERE PC.IDPARCEIRO = ? ";

            return Select<ParceiroSocio>(query, new object[] { IDParceiro });
        }

        /// <summary>
        /// Runs the same join through SelectAsync, but its select list has eight columns: DATASAIDA
        /// and PESSOAPOLITICAMENTEEXPOSTA are not among them.
        /// </summary>
        public async Task<List<ParceiroSocio>> GetParceiroSocioAsync(long IDParceiro)
        {
            var query = @"SELECT 
                                    PC.IDPARCEIROSOCIO AS IDPARCEIROSOCIO,
                                    PC.NOME AS NOME,
                                    PC.CPFCNPJ AS CPFCNPJ,
                                    PC.CARGO AS CARGO,
                                    PC.DATAENTRADA AS DATAENTRADA,
                                    PC.PARTICIPACAO AS PARTICIPACAO,
                                    PC.IDPARCEIRO AS IDPARCEIRO,
                                    PC.IDTIPOPESSOA AS IDTIPOPESSOA
                                FROM PARCEIROSOCIO PC
                                INNER JOIN PARCEIRO P ON P.IDPARCEIRO = PC.IDPARCEIRO
                                    WHERE PC.IDPARCEIRO = ? ";

            return await SelectAsync<ParceiroSocio>(query, new object[] { IDParceiro });
        }

        /// <summary>
        /// Reads one row by IDPARCEIROSOCIO with no join. It includes DATACADASTRO and
        /// DATAALTERACAO, which the list queries do not read. Only the first two columns carry
        /// aliases; the rest keep their column names.
        /// </summary>
        public List<ParceiroCanal> GetParceiroSocioPorID(long IDParceiroSocio)
        {
            var query = @"SELECT 
                                    PS.IDPARCEIROSOCIO AS IDPARCEIROSOCIO,
                                    PS.IDPARCEIRO AS IDPARCEIRO,
                                    PS.NOME,
                                    PS.CPFCNPJ,
                                    PS.CARGO,
                                    PS.DATAENTRADA,
                                    PS.DATACADASTRO,
                                    PS.PARTICIPACAO,
                                    PS.IDTIPOPESSOA,
                                    PS.PESSOAPOLITICAMENTEEXPOSTA,
                                    PS.DATASAIDA,
                                    PS.DATAALTERACAO
                                FROM PARCEIROSOCIO PS
                                    WHERE PS.IDPARCEIROSOCIO = ? ";

            return Select<ParceiroCanal>(query, new object[] { IDParceiroSocio });
        }

        /// <summary>
        /// The new key is set on parceiroSocio before the zero check, as in
        /// insertParceiroConsultoria. The caller therefore finds the key, or 0, on the object
        /// afterwards.
        /// </summary>
        public int insertParceiroSocio(ParceiroSocio parceiroSocio)
        {
            parceiroSocio.idParceiroSocio = DralaTra.getInstance().getNextID("PARCEIROSOCIO");

            // Twelve values in the column order of the INSERT. DATACADASTRO (sixth) and
            // DATAALTERACAO (tenth) both come from Contexto.Instance.DataHoraAtual, so a new row
            // starts with matching creation and change stamps.
            var parametros = new object[] { parceiroSocio.idParceiroSocio,
                                            parceiroSocio.nome,
                                            parceiroSocio.cpfCnpj,
                                            parceiroSocio.cargo,
                                            parceiroSocio.dataEntrada,
                                            Contexto.Instance.DataHoraAtual,
                                            parceiroSocio.participacao,
                                            parceiroSocio.idParceiro,
                                            parceiroSocio.idTipoPessoa,
                                            Contexto.Instance.DataHoraAtual,
                                            parceiroSocio.DataSaida,
                                            parceiroSocio.PessoaPoliticamenteExposta};

            if (parceiroSocio.idParceiroSocio.Equals(0))
                return 0;

            return Insert("INSERT INTO PARCEIROSOCIO (IDPARCEIROSOCIO, NOME, CPFCNPJ, CARGO, DATAENTRADA, DATACADASTRO, PARTICIPACAO, IDPARCEIRO, IDTIPOPESSOA, DATAALTERACAO, DATASAIDA, PESSOAPOLITICAMENTEEXPOSTA) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?);", parametros, true, true);
        }

        /// <summary>
        /// Rewrites the editable columns of one sócio row. IDPARCEIRO and DATACADASTRO are not in
        /// the SET list, so the sócio stays with its partner and keeps its creation time.
        /// DATAALTERACAO gets the current time in the database, but unlike updateParceiroImagem, no
        /// field of the object is changed.
        /// </summary>
        public int updateParceiroSocio(ParceiroSocio parceiroSocio)
        {
            // Nine SET values followed by the key for the WHERE clause, ten in all, in the order
            // of the UPDATE text.
            var parametros = new object[] { parceiroSocio.nome,
                                            parceiroSocio.cpfCnpj,
                                            parceiroSocio.cargo,
                                            parceiroSocio.dataEntrada,
                                            parceiroSocio.participacao,
                                            parceiroSocio.idTipoPessoa,
                                            Contexto.Instance.DataHoraAtual,
                                            parceiroSocio.DataSaida,
                                            parceiroSocio.PessoaPoliticamenteExposta,
                                            parceiroSocio.idParceiroSocio };

            return Execute("UPDATE PARCEIROSOCIO SET NOME=?, CPFCNPJ=?, CARGO=?, DATAENTRADA=?, PARTICIPACAO=?, IDTIPOPESSOA=?, DATAALTERACAO=?, DATASAIDA=?, PESSOAPOLITICAMENTEEXPOSTA=? WHERE IDPARCEIROSOCIO = ?", parametros);
        }

        /// <summary>
        /// Deletes one sócio by its own key; a key with no row deletes nothing.
        /// </summary>
        public int deleteParceiroSocio(long idParceiroSocio)
        {
            return Execute("DELETE FROM PARCEIROSOCIO WHERE IDPARCEIROSOCIO = ?", new object[] { idParceiroSocio });
        }

        #endregion

        #region Atendimento

        /// <summary>
        /// Retorna uma lista de contatos do parceiro para ser utilizado no atendimento
        /// </summary>
        /// <param name="idParceiro">Id do parceiro</param>
        /// <returns>Lista de Contatos</returns>
        public List<Contato> GetContatosAtendimento(long idParceiro)
        {
            //Trata os locais permitidos
            var restricao = ConfiguracaoRepository.Instance.GetFiltroSqlVisualizacaDeDados("VISUALIZACAODADOS_ATENDIMENTO", null, "CONTATO.IDPARCEIRO", "CONTATO.IDLOCAL");

            //Documentação da procedure        
            var descricao = KeyValueAttribute.GetFirst("Descricao", DCEnums.Procedures.SP_LOCALPORUSUARIO).GetValue<string>();
            // This line and the next read the FILTRO and CORPO_SP texts attached to
            // SP_PARCEIROPORUSUARIO. They end up in the query only when the configured restriction
            // is DESATIVADO.
            var filtro = KeyValueAttribute.GetFirst("FILTRO", DCEnums.Procedures.SP_PARCEIROPORUSUARIO).GetValue<string>();
            var corpo_sp = KeyValueAttribute.GetFirst("CORPO_SP", DCEnums.Procedures.SP_PARCEIROPORUSUARIO).GetValue<string>();

            // Expands nested text in two steps. First, the filter's @SP_LOCALPORUSUARIO marker
            // becomes the SP_LOCALPORUSUARIO description. Then that filter replaces @FILTRO in the
            // procedure body, so the body holds the local text already expanded.
            filtro = filtro.Replace("@SP_LOCALPORUSUARIO", descricao);
            corpo_sp = corpo_sp.Replace("@FILTRO", filtro);

            // The inner UNION collects id/name pairs from: partners whose superior is the given
            // one, the partner itself, partners sharing its superior (none when that superior is
            // NULL, since NULL never equals NULL), its superior, its active contacts in allowed
            // and active or absent locals, active contacts of its child partners, and its active
            // contacts with no local. Only that last branch carries the {0} restriction. The first
            // branch names the columns IDPARCEIRO and NOME, so contact ids land in IDPARCEIRO as
            // well. The outer select exposes that column as IDCONTATO, which can therefore hold a
            // partner id or a contact id.
            var query = @"SELECT DISTINCT P.*, P.IDPARCEIRO AS IDCONTATO, 
                                           P.NOME AS NOME
                                                FROM (
                                                   SELECT PARCEIRO.IDPARCEIRO,
                                                             PARCEIRO.NOME
                                                       FROM PARCEIRO
                                                      WHERE PARCEIRO.IDPARCEIROSUPERIOR = @IDPARCEIRO
                                                   
                                                      UNION
                                                   
                                                      SELECT PARCEIRO.IDPARCEIRO, 
                                                             PARCEIRO.NOME
                                                       FROM PARCEIRO
                                                      WHERE PARCEIRO.IDPARCEIRO = @IDPARCEIRO
                                                   
                                                      UNION
                                                   
                                                      SELECT PARCEIRO.IDPARCEIRO, 
                                                             PARCEIRO.NOME
                                                        FROM PARCEIRO
                                                        INNER JOIN PARCEIRO PARC ON PARCEIRO.IDPARCEIROSUPERIOR = PARC.IDPARCEIROSUPERIOR
                                                      WHERE PARC.IDPARCEIRO = @IDPARCEIRO
                                                   
                                                      UNION
                                                   
                                                      SELECT PARCEIRO.IDPARCEIRO,
                                                             PARCEIRO.NOME
                                                        FROM PARCEIRO
                                                        INNER JOIN PARCEIRO PARC ON PARCEIRO.IDPARCEIRO = PARC.IDPARCEIROSUPERIOR
                                                      WHERE PARC.IDPARCEIRO = @IDPARCEIRO
                                                      
                                                      UNION
                                                   
                                                       SELECT DISTINCT CONTATO.IDCONTATO,
                                                              CONTATO.NOME
                                                        FROM CONTATO
                                                          INNER JOIN PARCEIRO ON PARCEIRO.IDPARCEIRO = CONTATO.IDPARCEIRO
                                                          LEFT JOIN LOCAL ON LOCAL.IDLOCAL = CONTATO.IDLOCAL
                                                       WHERE CONTATO.IDPARCEIRO = @IDPARCEIRO 
                                                         AND CONTATO.ATIVO = 1
                                                         AND CONTATO.IDLOCAL IN (@SP_LOCALPORUSUARIO)
                                                         AND (LOCAL.IDLOCAL IS NULL OR LOCAL.ATIVO = 1)
                                                   
                                                      UNION
                                                   
                                                      SELECT DISTINCT CONTATO.IDCONTATO,
                                                             CONTATO.NOME
                                                        FROM CONTATO 
                                                      WHERE CONTATO.IDPARCEIRO IN (SELECT PARCEIRO.IDPARCEIRO FROM PARCEIRO WHERE PARCEIRO.IDPARCEIROSUPERIOR = @IDPARCEIRO)
                                                        AND CONTATO.ATIVO = 1

                                                      UNION

                                                  SELECT DISTINCT CONTATO.IDCONTATO,
                                                                  CONTATO.NOME
                                                        FROM CONTATO 
                                                        WHERE CONTATO.IDPARCEIRO IN (SELECT PARCEIRO.IDPARCEIRO FROM PARCEIRO WHERE PARCEIRO.IDPARCEIROSUPERIOR = @IDPARCEIRO)
                                                          AND CONTATO.ATIVO = 1
                                                  UNION
                                                   SELECT DISTINCT CONTATO.IDCONTATO,
                                                                   CONTATO.NOME
                                                    FROM CONTATO
                                                      WHERE CONTATO.IDPARCEIRO = @IDPARCEIRO AND (CONTATO.IDLOCAL IS NULL)
                                                        {0}
                                                        AND CONTATO.ATIVO = 1
                                               ) AS P";

            // When the visibility configuration answers DESATIVADO, the no-local contacts are
            // limited to partners listed by the procedure body assembled above. Any other answer
            // is used directly as the filter text.
            if (restricao == "DESATIVADO")
                restricao = " CONTATO.IDPARCEIRO IN (" + corpo_sp + ")";
                
            // The inner Format wraps the restriction as " AND restricao ", and the outer one
            // places it at {0}, the only brace pair in the SQL. A literal { or } added to the
            // query would make string.Format throw a FormatException unless it is doubled.
            query = string.Format(query, string.Format(" AND {0} ", restricao));
            // Marker replacement runs after the Format so that markers inside the inserted
            // restriction or procedure body are expanded as well. The IN list of the
            // contacts-by-local branch also receives the description here.
            query = query.Replace("@SP_LOCALPORUSUARIO", descricao);
            // The partner id is written into the text, not bound as a parameter. A long prints as
            // plain digits: for idParceiro 42, WHERE PARCEIRO.IDPARCEIRO = @IDPARCEIRO becomes
            // WHERE PARCEIRO.IDPARCEIRO = 42.
            query = query.Replace("@IDPARCEIRO", idParceiro.ToString());
            // @IDUSUARIO does not appear in the literal query, so this replacement only affects
            // text brought in through restricao or the procedure body.
            query = query.Replace("@IDUSUARIO", MobileContext.Instance.getIdUsuario().ToString());

            // No parameter array is passed, because every value is already written into the text.
            return base.Select<Contato>(query);
        }

        /// <summary>
        /// Projects the contacts to their names in the order the query returns them. DISTINCT
        /// compares id and name together, so two contacts with the same name but different ids both
        /// appear.
        /// </summary>
        public List<string> GetContatosAtendimentoString(long idParceiro)
        {
            return GetContatosAtendimento(idParceiro).Select(c => { return c.nome; }).ToList();
        }

        #endregion

        /// <summary>
        /// Loads every PARCEIRO row with no filter, so rows with ATIVO 0 or ELIMINADO set are
        /// included. The same 38-column list appears in GetPorID and GetPorIDAsync and must stay
        /// identical in all three so the objects are filled alike.
        /// </summary>
        public List<Parceiro> Select()
        {
            return Select<Parceiro>(@"SELECT NOME, 
                                             IDPARCEIRO, 
                                             DESCRICAO, 
                                             ATIVO, 
                                             DATAULTIMAATUALIZACAO, 
                                             CODIGO, 
                                             TIPOPESSOA, 
                                             OBSERVACAO, 
                                             NUMEROMATRICULA, 
                                             IMAGEM, 
                                             DATACADASTRO, 
                                             EMAIL, 
                                             HOMEPAGE, 
                                             IDLOCALPADRAO, 
                                             BLOQUEADO, 
                                             CLIENTENAOCLIENTE, 
                                             PROSPECT, 
                                             IDGRUPOEMPRESARIAL, 
                                             CONTRIBUINTE, 
                                             BLOQUEIO, 
                                             CHAVEERP, 
                                             IDPARCEIROSUPERIOR, 
                                             IDFILIAL, 
                                             BLOQUEIOPRAZO, 
                                             URLKML, 
                                             ELIMINADO, 
                                             RECEBEPREMIACAO, 
                                             PARECERGERENTE, 
                                             PARECERCONSULTOR, 
                                             IDUSUARIOULTIMAALTERACAOGERENTE, 
                                             IDUSUARIOULTIMAALTERACAOCONSULTOR, 
                                             DATAVENCIMENTO, 
                                             IDUSUARIOCRIACAO, 
                                             IDUSUARIOALTERACAO, 
                                             UTILIZASERVICOMAQUINATERCEIRO, 
                                             PRESTASERVICOMAQUINATERCEIRO, 
                                             INTERCOOPERADO,
                                             TORLELIO
                                        FROM PARCEIRO");
        }

        /// <summary>
        /// Uses the same column list, filtered by key. FirstOrDefault turns an empty result into
        /// null, so callers must handle an unknown id.
        /// </summary>
        public Parceiro GetPorID(long ID)
        {
            return Select<Parceiro>(@"SELECT NOME, 
                                             IDPARCEIRO, 
                                             DESCRICAO, 
                                             ATIVO, 
                                             DATAULTIMAATUALIZACAO, 
                                             CODIGO, 
                                             TIPOPESSOA, 
                                             OBSERVACAO, 
                                             NUMEROMATRICULA, 
                                             IMAGEM, 
                                             DATACADASTRO, 
                                             EMAIL, 
                                             HOMEPAGE, 
                                             IDLOCALPADRAO, 
                                             BLOQUEADO, 
                                             CLIENTENAOCLIENTE, 
                                             PROSPECT, 
                                             IDGRUPOEMPRESARIAL, 
                                             CONTRIBUINTE, 
                                             BLOQUEIO, 
                                             CHAVEERP, 
                                             IDPARCEIROSUPERIOR, 
                                             IDFILIAL, 
                                             BLOQUEIOPRAZO, 
                                             URLKML, 
                                             ELIMINADO, 
                                             RECEBEPREMIACAO, 
                                             PARECERGERENTE, 
                                             PARECERCONSULTOR, 
                                             IDUSUARIOULTIMAALTERACAOGERENTE, 
                                             IDUSUARIOULTIMAALTERACAOCONSULTOR, 
                                             DATAVENCIMENTO, 
                                             IDUSUARIOCRIACAO, 
                                             IDUSUARIOALTERACAO, 
                                             UTILIZASERVICOMAQUINATERCEIRO, 
                                             PRESTASERVICOMAQUINATERCEIRO, 
                                             INTERCOOPERADO,
                                             TORLELIO
                                        FROM PARCEIRO
                                       WHERE IDPARCEIRO = ?", ID).FirstOrDefault();
        }

        /// <summary>
        /// The partner with this id, under the name the opportunity screen uses.
        /// </summary>
        public Task<Parceiro> GetParceiroPorId(long ID)
        {
            // Hands back the task from GetPorIDAsync without awaiting it, so the result and any
            // fault are exactly those of that method.
            return GetPorIDAsync(ID);
        }

        /// <summary>
        /// The await sits inside the parentheses so that FirstOrDefault runs on the loaded list,
        /// not on the task. An unknown id yields null.
        /// </summary>
        public async Task<Parceiro> GetPorIDAsync(long ID)
        {
            return (await SelectAsync<Parceiro>(@"SELECT NOME, 
                                             IDPARCEIRO, 
                                             DESCRICAO, 
                                             ATIVO, 
                                             DATAULTIMAATUALIZACAO, 
                                             CODIGO, 
                                             TIPOPESSOA, 
                                             OBSERVACAO, 
                                             NUMEROMATRICULA, 
                                             IMAGEM, 
                                             DATACADASTRO, 
                                             EMAIL, 
                                             HOMEPAGE, 
                                             IDLOCALPADRAO, 
                                             BLOQUEADO, 
                                             CLIENTENAOCLIENTE, 
                                             PROSPECT, 
                                             IDGRUPOEMPRESARIAL, 
                                             CONTRIBUINTE, 
                                             BLOQUEIO, 
                                             CHAVEERP, 
                                             IDPARCEIROSUPERIOR, 
                                             IDFILIAL, 
                                             BLOQUEIOPRAZO, 
                                             URLKML, 
                                             ELIMINADO, 
                                             RECEBEPREMIACAO, 
                                             PARECERGERENTE, 
                                             PARECERCONSULTOR, 
                                             IDUSUARIOULTIMAALTERACAOGERENTE, 
                                             IDUSUARIOULTIMAALTERACAOCONSULTOR, 
                                             DATAVENCIMENTO, 
                                             IDUSUARIOCRIACAO, 
                                             IDUSUARIOALTERACAO, 
                                             UTILIZASERVICOMAQUINATERCEIRO, 
                                             PRESTASERVICOMAQUINATERCEIRO, 
                                             INTERCOOPERADO,
                                             TORLELIO
                                        FROM PARCEIRO
                                       WHERE IDPARCEIRO = ?", ID)).FirstOrDefault();
        }

        /// <summary>
        /// True only when the partner exists and its ATIVO is 1 or NULL, since COALESCE maps NULL
        /// to 1. For example, ATIVO NULL produces a row with value 1, which is greater than 0, so
        /// the result is true. A partner with ATIVO 0 produces no row at all.
        /// </summary>
        public bool GetISParceiroAtivo(long idParceiro)
        {
            return base.ExecuteScalar<int>("SELECT 1 FROM PARCEIRO WHERE IDPARCEIRO = ? AND COALESCE(ATIVO, 1) = 1", idParceiro) > 0;
        }
    }
}
