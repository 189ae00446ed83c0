/*
 * Reads and writes contact rows in the CONTATO table and maps them to Contato objects through the
 * inherited Select, Insert, Execute and Delete helpers. The list queries first ask
 * ConfiguracaoRepository for a data-visibility condition. That condition is either the marker
 * "DESATIVADO" or SQL text appended after AND. Both save methods choose INSERT or UPDATE from the
 * entity's id. Before an insert they assign a new id from DralaTra, then stamp the current user
 * and the current date from the domain context before building positional parameter arrays. A
 * single shared instance is reached through Instance.
 */
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.contracts.contato;
using System;
using System.Collections.Generic;
using System.Linq;

using com.pelnedex.crm.arquitetura;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.contato;
using com.pelnedex.crm.utils.enuns;
using com.pelnedex.crm.arquitetura.repository;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.repository.configuracao;

namespace com.pelnedex.crm.arquitetura.repository.contato
{
    /// <summary>
    /// Contact repository behind both IContatoRepository and the generic
    /// IRepository&lt;Contato&gt;; of the generic members only Salvar and Excluir do work, while
    /// Select and GetPorID throw.
    /// </summary>
    public class ContatoRepository : Repository, IContatoRepository, IRepository<Contato>
    {
        /// <summary>
        /// Backing field for Instance; it stays null until the first read of Instance and holds the
        /// same object from then on.
        /// </summary>
        private static ContatoRepository _Instance;
        /// <summary>
        /// Lazily created shared instance: the first access constructs the repository and every
        /// later access returns that same object.
        /// </summary>
        public static ContatoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new ContatoRepository();
                }

                return _Instance;
            }
        }
        /// <summary>
        /// Full contact rows for one partner, with the marital status, influence level, schooling
        /// level, language and the four phone-operator descriptions resolved by LEFT JOINs. Rows
        /// whose lookup ids are null or unmatched still appear, with null descriptions.
        /// </summary>
        public List<Contato> findContatos(long idParceiro)
        {
            // The three column names tell the configuration which user, partner and location
            // columns of alias C the returned condition may refer to; the key selects the partner
            // visibility setting.
            string filtroSql = ConfiguracaoRepository.Instance.GetFiltroSqlVisualizacaDeDados("VISUALIZACAODADOS_PARCEIRO", "C.IDUSUARIO", "C.IDPARCEIRO", "C.IDLOCAL");

            // OPERADORA is joined four times under different aliases because each of the four
            // phone columns carries its own operator id. The single placeholder takes idParceiro.
            string sql = @"SELECT
                                              C.IDCONTATO IDCONTATO,      
                                              C.IDLOCAL IDLOCAL,      
                                              C.IDPARCEIRO IDPARCEIRO,      
                                              C.TELEFONE TELEFONE,      
                                              C.TELEFONE2 TELEFONE2,      
                                              C.CELULAR CELULAR,      
                                              C.CELULAR2 CELULAR2,                                              
                                              C.HOBBY HOBBY, 
                                              C.TIMEFUTEBOL TIMEFUTEBOL, 
                                              C.IDESTADOCIVIL IDESTADOCIVIL,
                                              EC.DESCRICAO AS ESTADOCIVIL,    
                                              C.CARGO CARGO,      
                                              C.NOME NOME,      
                                              C.EMAIL EMAIL,      
                                              C.EMAIL2 EMAIL2,      
                                              C.OBSERVACAO OBSERVACAO,
                                              C.IDGRAUDEINFLUENCIA IDGRAUDEINFLUENCIA,
                                              GI.DESCRICAO AS GRAUDEINFLUENCIA_DESCRICAO,
                                              C.IDGRAUDEESCOLARIDADE AS IDGRAUDEESCOLARIDADE,
                                              GE.DESCRICAO AS GRAUDEESCOLARIDADE_DESCRICAO,
                                              C.DATANASCIMENTO AS DATANASCIMENTO,   
                                              C.CPF AS CPF,
                                              C.IDIDIOMA AS IDIDIOMA,
                                              I.DESCRICAO AS IDIOMA,
                                              C.IDOPERADORA,
                                              C.IDOPERADORACELULAR,
                                              C.IDOPERADORATELEFONE2,
                                              C.IDOPERADORACELULAR2,
                                              OP.DESCRICAO AS DESCRICAOOPERADORA,
                                              OPC.DESCRICAO AS DESCRICAOOPERADORACELULAR,
                                              OP2.DESCRICAO AS DESCRICAOOPERADORATELEFONE2,
                                              OPC2.DESCRICAO AS DESCRICAOOPERADORACELULAR2

                                        FROM CONTATO C
    					                     LEFT JOIN ESTADOCIVIL EC ON EC.IDESTADOCIVIL = C.IDESTADOCIVIL
                                             LEFT JOIN GRAUDEINFLUENCIA GI ON GI.IDGRAUDEINFLUENCIA = C.IDGRAUDEINFLUENCIA 
                                             LEFT JOIN GRAUDEESCOLARIDADE GE ON GE.IDGRAUDEESCOLARIDADE = C.IDGRAUDEESCOLARIDADE 
                                             LEFT JOIN IDIOMA I ON I.IDIDIOMA = C.IDIDIOMA
                                             LEFT JOIN OPERADORA OP ON OP.IDOPERADORA = C.IDOPERADORA
                                             LEFT JOIN OPERADORA OPC ON OPC.IDOPERADORA = C.IDOPERADORACELULAR
                                             LEFT JOIN OPERADORA OP2 ON OP2.IDOPERADORA = C.IDOPERADORATELEFONE2
                                             LEFT JOIN OPERADORA OPC2 ON OPC2.IDOPERADORA = C.IDOPERADORACELULAR2
                                             WHERE C.IDPARCEIRO = ?";

            // "DESATIVADO" means no visibility rule applies, so the query stays as written and
            // returns every contact of the partner.
            if (filtroSql == "DESATIVADO")
            {
                sql += string.Empty;
            }
            else
            {
                // Any other value is treated as a ready SQL condition, e.g. a filter text F yields
                // "... WHERE C.IDPARCEIRO = ? AND F", narrowing rows to what the current user may
                // see.
                sql += string.Format(" AND {0}", filtroSql);
            }

            // idParceiro binds to the one placeholder; the empty third argument adds nothing after
            // the statement.
            return Select<Contato>(sql, idParceiro, string.Empty);
        }

        /// <summary>
        /// Asynchronous variant used when registering an opportunity: it reads the opportunity
        /// visibility setting instead of the partner one and leaves out the operator ids and
        /// descriptions.
        /// </summary>
        public async Task<List<Contato>> findContatos_CadastroOportunidadeAsync(long idParceiro)
        {
            // Same column-name triple as findContatos, but keyed on the opportunity setting, so
            // the visible contacts can differ between the two screens for the same partner.
            string filtroSql = await ConfiguracaoRepository.Instance.GetFiltroSqlVisualizacaDeDadosAsync("VISUALIZACAODADOS_OPORTUNIDADE", "C.IDUSUARIO", "C.IDPARCEIRO", "C.IDLOCAL");

            // Without the OPERADORA joins, the IDOPERADORA* and DESCRICAOOPERADORA* properties of
            // the returned contacts keep whatever defaults Contato gives them.
            string sql = @"SELECT
                                              C.IDCONTATO IDCONTATO,      
                                              C.IDLOCAL IDLOCAL,      
                                              C.IDPARCEIRO IDPARCEIRO,      
                                              C.TELEFONE TELEFONE,      
                                              C.TELEFONE2 TELEFONE2,      
                                              C.CELULAR CELULAR,      
                                              C.CELULAR2 CELULAR2,                                             
                                              C.HOBBY HOBBY, 
                                              C.TIMEFUTEBOL TIMEFUTEBOL, 
                                              C.IDESTADOCIVIL IDESTADOCIVIL,
                                              EC.DESCRICAO AS ESTADOCIVIL,    
                                              C.CARGO CARGO,      
                                              C.NOME NOME,      
                                              C.EMAIL EMAIL,      
                                              C.EMAIL2 EMAIL2,      
                                              C.OBSERVACAO OBSERVACAO,
                                              C.IDGRAUDEINFLUENCIA IDGRAUDEINFLUENCIA,
                                              GI.DESCRICAO AS GRAUDEINFLUENCIA_DESCRICAO,
                                              C.IDGRAUDEESCOLARIDADE AS IDGRAUDEESCOLARIDADE,
                                              GE.DESCRICAO AS GRAUDEESCOLARIDADE_DESCRICAO,
                                              C.DATANASCIMENTO AS DATANASCIMENTO,   
                                              C.CPF AS CPF,
                                              C.IDIDIOMA AS IDIDIOMA,
                                              I.DESCRICAO AS IDIOMA
                                        FROM CONTATO C
    					                     LEFT JOIN ESTADOCIVIL EC ON EC.IDESTADOCIVIL = C.IDESTADOCIVIL
                                             LEFT JOIN GRAUDEINFLUENCIA GI ON GI.IDGRAUDEINFLUENCIA = C.IDGRAUDEINFLUENCIA 
                                             LEFT JOIN GRAUDEESCOLARIDADE GE ON GE.IDGRAUDEESCOLARIDADE = C.IDGRAUDEESCOLARIDADE 
                                             LEFT JOIN IDIOMA I ON I.IDIDIOMA = C.IDIDIOMA
                                             WHERE C.IDPARCEIRO = ?";

            // Same marker check as the synchronous list: "DESATIVADO" leaves the query unfiltered,
            // anything else is appended after AND.
            if (filtroSql == "DESATIVADO")
            {
                sql += string.Empty;
            }
            else
            {
                sql += string.Format(" AND {0}", filtroSql);
            }

            // Awaits the inherited SelectAsync with idParceiro bound to the single placeholder.
            return await SelectAsync<Contato>(sql, idParceiro, string.Empty);
        }

        /// <summary>
        /// The contact with this id, read as findContato does, off the calling thread.
        /// </summary>
        public System.Threading.Tasks.Task<Contato> getContatoPorIdAsync(long idContato)
        {
            // The query runs on a thread-pool thread through Task.Run, so an exception from
            // findContato surfaces when the returned task is awaited.
            return System.Threading.Tasks.Task.Run(() => findContato(idContato));
        }

        /// <summary>
        /// Single contact by id, including IDUSUARIO and the four operator descriptions; no
        /// visibility filter is applied here, unlike the partner lists.
        /// </summary>
        public Contato findContato(long idContato)
        {
            // FirstOrDefault makes the result null when no row has this id. Columns without an
            // alias prefix resolve against CONTATO, while IDESTADOCIVIL and IDIDIOMA are qualified
            // because the joined tables share those names.
            return Select<Contato>(@"SELECT
                                              IDCONTATO IDCONTATO,      
                                              IDLOCAL IDLOCAL,      
                                              IDPARCEIRO IDPARCEIRO,      
                                              TELEFONE TELEFONE,      
                                              TELEFONE2 TELEFONE2,      
                                              CELULAR CELULAR,      
                                              CELULAR2 CELULAR2,                                             
                                              HOBBY HOBBY, 
                                              TIMEFUTEBOL TIMEFUTEBOL,  
                                              CONTATO.IDESTADOCIVIL AS IDESTADOCIVIL,
                                              EC.DESCRICAO AS ESTADOCIVIL,        
                                              CARGO CARGO,      
                                              NOME NOME,      
                                              EMAIL EMAIL,      
                                              EMAIL2 EMAIL2,      
                                              IDGRAUDEINFLUENCIA IDGRAUDEINFLUENCIA,      
                                              OBSERVACAO OBSERVACAO,
                                              IDUSUARIO AS IDUSUARIO,
                                              IDGRAUDEESCOLARIDADE AS IDGRAUDEESCOLARIDADE,
                                              CPF AS CPF,
                                              DATANASCIMENTO AS DATANASCIMENTO,
                                              CONTATO.IDIDIOMA AS IDIDIOMA,
                                              I.DESCRICAO AS IDIOMA,
                                              CONTATO.IDOPERADORA,
                                              CONTATO.IDOPERADORACELULAR,
                                              CONTATO.IDOPERADORATELEFONE2,
                                              CONTATO.IDOPERADORACELULAR2,
                                              OP.DESCRICAO AS DESCRICAOOPERADORA,
                                              OPC.DESCRICAO AS DESCRICAOOPERADORACELULAR,
                                              OP2.DESCRICAO AS DESCRICAOOPERADORATELEFONE2,
                                              OPC2.DESCRICAO AS DESCRICAOOPERADORACELULAR2
                                        FROM CONTATO 
					                    LEFT JOIN ESTADOCIVIL EC ON EC.IDESTADOCIVIL = CONTATO.IDESTADOCIVIL
					                    LEFT JOIN IDIOMA I ON I.IDIDIOMA = CONTATO.IDIDIOMA
                                        LEFT JOIN OPERADORA OP ON OP.IDOPERADORA = CONTATO.IDOPERADORA
                                        LEFT JOIN OPERADORA OPC ON OPC.IDOPERADORA = CONTATO.IDOPERADORACELULAR
                                        LEFT JOIN OPERADORA OP2 ON OP2.IDOPERADORA = CONTATO.IDOPERADORATELEFONE2
                                        LEFT JOIN OPERADORA OPC2 ON OPC2.IDOPERADORA = CONTATO.IDOPERADORACELULAR2
                                        WHERE IDCONTATO = ? ", new object[] { idContato }, string.Empty).FirstOrDefault();

        }
        /// <summary>
        /// Writes a full contact. A zero idContato means a new row: it takes a fresh id and is
        /// inserted. Any other id updates that existing row. The entity is changed in place (id,
        /// idUsuario and, on insert, dataCadastro and ativo), so the caller sees the assigned id
        /// afterwards.
        /// </summary>
        public bool Salvar(Contato entity)
        {
            // Stays null until a branch fills it with values in exactly the column order of its
            // statement.
            object[] param = null;
            // Default path; only a zero id switches it to INSERT.
            DCTipoOperacao operacao = DCTipoOperacao.UPDATE;

            if (entity.idContato == 0)
            {
                // The new id comes from DralaTra for the "CONTATO" sequence and is written into
                // the entity before the INSERT, which supplies IDCONTATO explicitly.
                entity.idContato = DralaTra.getInstance().getNextID("CONTATO");
                operacao = DCTipoOperacao.INSERT;
            }


            // Runs for both paths, but only the INSERT writes IDUSUARIO; the UPDATE column list
            // leaves the stored owner unchanged.
            entity.idUsuario = MobileContext.Instance.getIdUsuario();

            switch (operacao)
            {
                case DCTipoOperacao.INSERT:
                    // Creation time and the ativo flag of 1 are set only on insert, so an update
                    // never touches DATACADASTRO or ATIVO.
                    entity.dataCadastro =  CRM_Mobile.Domain.Contexto.Instance.DataHoraAtual;
                    entity.ativo = 1;

                    // Placeholders bind by position, so this array must follow the INSERT column
                    // list one to one: 28 values, ending with the current time for DATAALTERACAO,
                    // which makes a new row's change date equal to its creation date.
                    param = new object[] {  entity.idLocal, 
                                                entity.idParceiro,
                                                entity.telefone, 
                                                entity.telefone2, 
                                                entity.celular, 
                                                entity.celular2,
                                                entity.IDOperadora,
                                                entity.IDOperadoraTelefone2,
                                                entity.IDOperadoraCelular,
                                                entity.IDOperadoraCelular2,
                                                entity.hobby, 
                                                entity.timefutebol,    
                                                entity.idEstadoCivil, 
                                                entity.cargo, 
                                                entity.nome, 
                                                entity.email, 
                                                entity.email2, 
                                                entity.idGrauDeInfluencia, 
                                                entity.dataCadastro, 
                                                entity.ativo, 
                                                entity.observacao, 
                                                entity.idUsuario, 
                                                entity.idContato,
                                                entity.cpf,
                                                entity.datanascimento,
                                                entity.idGrauDeEscolaridade,
                                                entity.IdIdioma,
                                                CRM_Mobile.Domain.Contexto.Instance.DataHoraAtual}; 
                    
                    // The result is true when Insert returns a value above zero; the two true
                    // flags are passed through unchanged to the base helper.
                    return base.Insert(@"INSERT INTO CONTATO (   IDLOCAL, 
                                                            IDPARCEIRO, 
                                                            TELEFONE, 
                                                            TELEFONE2, 
                                                            CELULAR, 
                                                            CELULAR2,
                                                            IDOPERADORA, 
                                                            IDOPERADORATELEFONE2, 
                                                            IDOPERADORACELULAR, 
                                                            IDOPERADORACELULAR2,
                                                            HOBBY,    
                                                            TIMEFUTEBOL,    
                                                            IDESTADOCIVIL,    
                                                            CARGO, 
                                                            NOME, 
                                                            EMAIL, 
                                                            EMAIL2, 
                                                            IDGRAUDEINFLUENCIA, 
                                                            DATACADASTRO, 
                                                            ATIVO, 
                                                            OBSERVACAO, 
                                                            IDUSUARIO, 
                                                            IDCONTATO, 
                                                            CPF, 
                                                            DATANASCIMENTO, 
                                                            IDGRAUDEESCOLARIDADE,
                                                            IDIDIOMA,
                                                            DATAALTERACAO)
                            VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)", param, true, true) > 0;
                // Existing row: every editable field is rewritten from the entity, so fields left
                // empty on the object overwrite stored values.
                case DCTipoOperacao.UPDATE:
                    // Same positional rule as the insert array: 24 SET values followed by
                    // idContato for the WHERE clause, which must stay last.
                    param = new object[] {  entity.idLocal, 
                                                entity.idParceiro, 
                                                entity.telefone, 
                                                entity.telefone2, 
                                                entity.celular, 
                                                entity.celular2,
                                                entity.IDOperadora,
                                                entity.IDOperadoraTelefone2,
                                                entity.IDOperadoraCelular,
                                                entity.IDOperadoraCelular2,
                                                entity.hobby,
                                                entity.timefutebol,    
                                                entity.idEstadoCivil, 
                                                entity.cargo, 
                                                entity.nome, 
                                                entity.email, 
                                                entity.email2, 
                                                entity.idGrauDeInfluencia,
                                                entity.observacao, 
                                                entity.cpf, 
                                                entity.datanascimento, 
                                                entity.idGrauDeEscolaridade,
                                                entity.IdIdioma,
                                                CRM_Mobile.Domain.Contexto.Instance.DataHoraAtual,
                                                entity.idContato}; 

                    // True when Execute reports more than zero, which is false when no row has
                    // this idContato.
                    return base.Execute(@"UPDATE CONTATO SET IDLOCAL = ?,
                                                        IDPARCEIRO = ?, 
                                                        TELEFONE = ?, 
                                                        TELEFONE2 = ?, 
                                                        CELULAR = ?, 
                                                        CELULAR2 = ?, 
                                                        IDOPERADORA = ?, 
                                                        IDOPERADORATELEFONE2 = ?, 
                                                        IDOPERADORACELULAR = ?, 
                                                        IDOPERADORACELULAR2 = ?,
                                                        HOBBY = ?,
                                                        TIMEFUTEBOL = ?,    
                                                        IDESTADOCIVIL = ?, 
                                                        CARGO = ?, 
                                                        NOME = ?, 
                                                        EMAIL = ?, 
                                                        EMAIL2 = ?, 
                                                        IDGRAUDEINFLUENCIA = ?,
                                                        OBSERVACAO = ?, 
                                                        CPF = ?, 
                                                        DATANASCIMENTO = ?, 
                                                        IDGRAUDEESCOLARIDADE = ?,
                                                        IDIDIOMA = ?,
                                                        DATAALTERACAO = ?
                                     WHERE IDCONTATO = ?", param, true) > 0;
                // Unreachable with the current assignments, since operacao is only ever INSERT or
                // UPDATE here.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Reduced save that stores only owner, partner and name. Unlike Salvar, the caller may
        /// pass the operation. A zero id always forces INSERT. A nonzero id with INSERT inserts a
        /// row under that given id. Any value other than INSERT or UPDATE returns false without
        /// writing.
        /// </summary>
        public bool SalvarContatoSolicitacao(Contato entity, DCTipoOperacao operacao = DCTipoOperacao.UPDATE)
        {
            object[] param = null;

            // Overrides the caller's operacao, so a new contact is never sent to the UPDATE path
            // with an id of zero.
            if (entity.idContato == 0)
            {
                entity.idContato = DralaTra.getInstance().getNextID("CONTATO");
                operacao = DCTipoOperacao.INSERT;
            }


            // Unlike Salvar, both branches here write IDUSUARIO, so an update reassigns the
            // contact to the current user.
            entity.idUsuario = MobileContext.Instance.getIdUsuario();

            switch (operacao)
            {
                case DCTipoOperacao.INSERT:
                    // Columns not listed in the INSERT below are left to their database defaults
                    // for this reduced row.
                    entity.dataCadastro = CRM_Mobile.Domain.Contexto.Instance.DataHoraAtual;
                    entity.ativo = 1;
                    // Seven values in the order IDUSUARIO, IDPARCEIRO, NOME, DATACADASTRO, ATIVO,
                    // IDCONTATO, DATAALTERACAO, matching the seven placeholders.
                    param = new object[] { entity.idUsuario,
                                                entity.idParceiro,
                                                entity.nome,
                                                entity.dataCadastro,
                                                entity.ativo,
                                                entity.idContato,CRM_Mobile.Domain.Contexto.Instance.DataHoraAtual };

                    return base.Insert(@"INSERT INTO CONTATO (  
                                                            IDUSUARIO,
                                                            IDPARCEIRO, 
                                                            NOME, 
                                                            DATACADASTRO, 
                                                            ATIVO, 
                                                            IDCONTATO, 
                                                            DATAALTERACAO)
                            VALUES (?, ?, ?, ?, ?, ?,?)", param, true, true) > 0;
                // The update changes only owner, name and change date; phones, e-mails and other
                // fields keep their stored values.
                case DCTipoOperacao.UPDATE:
                    // idContato is last because it binds to the WHERE placeholder after the three
                    // SET values.
                    param = new object[] { entity.idUsuario,
                                                entity.nome,
                                                CRM_Mobile.Domain.Contexto.Instance.DataHoraAtual,
                                                entity.idContato };

                    return base.Execute(@"UPDATE CONTATO SET 
                                                        IDUSUARIO = ?,
                                                        NOME = ?, 
                                                        DATAALTERACAO = ?
                                     WHERE IDCONTATO = ?", param, true) > 0;
                // Reached when the caller passes an operation other than INSERT or UPDATE for a
                // nonzero id.
                default:
                    return false;
            }
        }
        /// <summary>
        /// Removes the contact row by IDCONTATO through the inherited Delete, passing true as its
        /// last flag.
        /// </summary>
        public bool Excluir(long ID)
        {
            Delete("CONTATO", "IDCONTATO", ID, true);
            // The result is true whenever Delete returns without throwing, whether or not a row
            // matched.
            return true;
        }


        /// <summary>
        /// IRepository&lt;Contato&gt; member; it always throws NotSupportedException, so contact
        /// lists come from the findContatos methods.
        /// </summary>
        public List<Contato> Select()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// IRepository&lt;Contato&gt; member; it always throws NotSupportedException, so single
        /// contacts are read with findContato.
        /// </summary>
        public Contato GetPorID(long ID)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Short contact list (id, partner, phones, name, e-mail) for one partner under the
        /// service-visibility setting, optionally narrowed to one contact. countRegistros only
        /// decides whether the ORDER BY text is passed to Select.
        /// </summary>
        public List<Contato> findContatoParceiro(long idParceiro, bool countRegistros = false, long? idContato = null)
        {
            // The user column is passed as null, so the condition returned for this setting is
            // built only from the partner and location columns of alias L.
            string filtroSql = ConfiguracaoRepository.Instance.GetFiltroSqlVisualizacaDeDados("VISUALIZACAODADOS_ATENDIMENTO", null, "L.IDPARCEIRO", "L.IDLOCAL");
            string where = string.Empty;

            // A non-null idContato adds an equality test, e.g. 7 gives " AND IDCONTATO = 7"; null
            // leaves the list covering every contact of the partner.
            if (idContato != null)
            {
                where = string.Format(" AND IDCONTATO = {0}", idContato);
            }

            // idParceiro and the optional condition are written into the text itself; with partner
            // 42 and contact 7 the query ends in "WHERE IDPARCEIRO = 42  AND IDCONTATO = 7".
            string sql = string.Format(@"SELECT IDCONTATO,
	                                            IDPARCEIRO,
	                                            TELEFONE,
	                                            TELEFONE2,
	                                            CELULAR,
	                                            CELULAR2,
	                                            NOME,
	                                            EMAIL
                                           FROM CONTATO L
                                          WHERE IDPARCEIRO = {0} {1}", idParceiro, where);

            // Same marker convention as the other lists: anything other than "DESATIVADO" is
            // appended as one more AND condition after the optional contact test.
            if (filtroSql != "DESATIVADO")
                sql += string.Format(" AND {0}", filtroSql);

            // Parameter list holding idParceiro, passed to Select as an array.
            List<object> _params = new List<object>();
            _params.Add(idParceiro);

            // Rows are ordered by IDCONTATO unless countRegistros is true, in which case an empty
            // string is passed instead.
            return Select<Contato>(sql, _params.ToArray(), countRegistros ? string.Empty : " ORDER BY IDCONTATO ");
        }

        /// <summary>
        /// Asynchronous twin of findContatoParceiro: same service-visibility setting, same optional
        /// contact condition and the same ordering rule.
        /// </summary>
        public async Task<List<Contato>> findContatoParceiroAsync(long idParceiro, bool countRegistros = false, long? idContato = null)
        {
            // Awaits the asynchronous form of the visibility lookup with the same arguments as the
            // synchronous version.
            string filtroSql = await ConfiguracaoRepository.Instance.GetFiltroSqlVisualizacaDeDadosAsync("VISUALIZACAODADOS_ATENDIMENTO", null, "L.IDPARCEIRO", "L.IDLOCAL");
            string where = string.Empty;

            if (idContato != null)
            {
                where = string.Format(" AND IDCONTATO = {0}", idContato);
            }

            // As in the synchronous version, the partner id and the optional contact condition are
            // formatted directly into the SQL text.
            string sql = string.Format(@"SELECT IDCONTATO,
	                                            IDPARCEIRO,
	                                            TELEFONE,
	                                            TELEFONE2,
	                                            CELULAR,
	                                            CELULAR2,
	                                            NOME,
	                                            EMAIL
                                           FROM CONTATO L
                                          WHERE IDPARCEIRO = {0} {1}", idParceiro, where);

            // Appends the visibility condition unless the configuration returned "DESATIVADO".
            if (filtroSql != "DESATIVADO")
                sql += string.Format(" AND {0}", filtroSql);

            List<object> _params = new List<object>();
            _params.Add(idParceiro);

            // Awaits SelectAsync with the same parameter array and the same ORDER BY choice driven
            // by countRegistros.
            return await SelectAsync<Contato>(sql, _params.ToArray(), countRegistros ? string.Empty : " ORDER BY IDCONTATO ");
        }
    }
}
