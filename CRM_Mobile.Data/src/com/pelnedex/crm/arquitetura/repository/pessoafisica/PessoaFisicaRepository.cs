/*
 * Reads, writes and deletes person records (PESSOAFISICA) together with their complement row
 * (PESSOAFISICACOMPLEMENTAR) and linked spouse and child rows. Callers reach one shared repository
 * through Instance. Queries join a person to its lookup tables so one mapped PessoaFisica carries
 * both ids and display texts. InsertOrUpdatePessoaFisica writes the main row first, then calls
 * SalvarComplementar and ConjugeRepository in that order, and stops with 0 at the first step that
 * fails. deletePessoaFisica removes the dependent rows before the person row itself.
 */
using System.Collections.Generic;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.conjuge;
using com.pelnedex.crm.contracts.pessoafisica;
using com.pelnedex.crm.domain.pessoafisica;
using com.pelnedex.crm.utils.enuns;
using System;
using System.Threading.Tasks;
using System.Linq;

namespace com.pelnedex.crm.arquitetura.repository.pessoafisica
{
    /// <summary>
    /// Builds SQL with positional "?" placeholders and passes it, with an object array whose order
    /// must match the placeholders, to the Select, SelectAsync, Execute, Insert, Delete and
    /// RemoverFilhos methods of Repository&lt;PessoaFisica&gt;.
    /// </summary>
    public class PessoaFisicaRepository : Repository<PessoaFisica>, IPessoaFisicaRepository
    {
        #region [VARIABLE]

        /// <summary>
        /// Holds the shared instance behind Instance; it stays null until the first read of that
        /// property.
        /// </summary>
        private static PessoaFisicaRepository _Instance;

        #endregion

        #region [PROPERTIES]

        /// <summary>Propriedade repsponsavel por trazer a instancia de PessoaFisicaRepository</summary>
        public static PessoaFisicaRepository Instance
        {
            // Creates the repository on first access and returns that same object on every later
            // access.
            get
            {
                // The null check means the constructor runs only once, when _Instance is still
                // unset.
                if (_Instance == null)
                {
                    _Instance = new PessoaFisicaRepository();
                }
                return _Instance;
            }
        }

        #endregion

        #region [QUERY]

        #region [QUERY SELECT]

        /// <summary>
        /// Loads one person by its IDPESSOAFISICA, despite the parameter name idParceiro, with all
        /// lookup descriptions resolved; returns null when no row matches.
        /// </summary>
        public PessoaFisica findPessoaFisica(long idParceiro)
        {
            // The single value binds to the one "?" in the WHERE clause.
            object[] filter = { idParceiro };

            //Select 
            string sql = @"SELECT PF.IDPESSOAFISICA,
                                    PF.IDPESSOAFISICASEQ,
                                    PF.SEXO,
                                    PF.PESSOAPOLITICAMENTEEXPOSTA,
                                    PF.CPF,
                                    PF.DATANASCIMENTO,
                                    PF.IDCIDADENASCIMENTO,
                                    (CD.DESCRICAO || ' - ' || UF.SIGLA)AS CIDADENASCIMENTO,

                                    PF.IDPAISNACIONALIDADE AS IDPAISNACIONALIDADE,
                                    P.NACIONALIDADE AS PAISNACIONALIDADE,
                                    PF.RG,
                 
                                    PF.ORGAOEXPEDIDOR,
                                    PF.DATAEXPEDICAO,
                 
                                    PF.NOMEPAI,
                                    PF.NOMEMAE,
                 
                                    PF.LOCALTRABALHO,
                                    PF.DATAADMISSAOTRABALHO,
                                    PF.FONETRABALHO,
                                    PF.RENDAMENSAL,
                 
                                    PF.EMPREGADOR,
                                    PF.NUMERODEPENDENTES,
                                    
                                    PF.HOBBY,
                                    TF.DESCRICAO AS TIMEFUTEBOL,
                                    PF.IDTIMEDEFUTEBOL,
                                    PF.OPERADORA,
                                    FC.OPERADORA AS OPERADORACELULAR,

                                    FC.IDPESSOAFISICA AS IDPESSOAFISICACOMPLEMENTAR,
                                    FC.IDPESSOAFISICACOMPLEMENTARSEQ AS IDPESSOAFISICACOMPLEMENTARSEQ,
                                    FC.CELULAR AS CELULAR,
                                    FC.DATANASCIMENTOPAI AS DATANASCIMENTOPAI,
                                    FC.DATANASCIMENTOMAE AS DATANASCIMENTOMAE,
                                    FC.IDESTADOCIVIL AS IDESTADOCIVIL,
                                    EC.DESCRICAO AS ESTADOCIVIL,

                                    PF.IDIDIOMA,
                                    PF.IDTIPOORIGEMCLIENTEOPORTUNIDADE,
                                    I.DESCRICAO AS IDIOMA,
                                    TOC.DESCRICAO AS TIPOORIGEMCLIENTEOPORTUNIDADE,
                                    PF.IDOPERADORA,
                                    PF.IDOPERADORACELULAR,
                                    OP.DESCRICAO AS DESCRICAOOPERADORA,
                                    OPC.DESCRICAO AS DESCRICAOOPERADORACELULAR
                            FROM PESSOAFISICA PF
                            LEFT JOIN CIDADE CD ON CD.IDCIDADE = PF.IDCIDADENASCIMENTO
                            LEFT JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = CD.IDUNIDADEFEDERATIVA
                            LEFT JOIN PAIS P ON P.IDPAIS = PF.IDPAISNACIONALIDADE
                            LEFT JOIN PESSOAFISICACOMPLEMENTAR FC ON FC.IDPESSOAFISICA = PF.IDPESSOAFISICA
                            LEFT JOIN ESTADOCIVIL EC ON EC.IDESTADOCIVIL = FC.IDESTADOCIVIL
                            LEFT JOIN IDIOMA I ON I.IDIDIOMA = PF.IDIDIOMA
                            LEFT JOIN TIPOORIGEMCLIENTEOPORTUNIDADE TOC ON TOC.IDTIPOORIGEMCLIENTEOPORTUNIDADE = PF.IDTIPOORIGEMCLIENTEOPORTUNIDADE
                            LEFT JOIN OPERADORA OP ON OP.IDOPERADORA = PF.IDOPERADORA
                            LEFT JOIN OPERADORA OPC ON OPC.IDOPERADORA = PF.IDOPERADORACELULAR
                            LEFT JOIN TIMEDEFUTEBOL TF ON TF.IDTIMEDEFUTEBOL = PF.IDTIMEDEFUTEBOL
                            WHERE PF.IDPESSOAFISICA = ?";

            // Every join is a LEFT JOIN, so a person still comes back when a city, country,
            // language, carrier, team or complement row is missing; those columns are then NULL.
            // Under standard SQL, CIDADENASCIMENTO is NULL when either the city or its state is
            // absent. If several complement rows exist for one person, the join yields several
            // rows and FirstOrDefault keeps only the first.
            return Select<PessoaFisica>(sql, filter).FirstOrDefault();
        }

        /// <summary>
        /// Runs the same joined query as findPessoaFisica without blocking and returns every
        /// matching row as a list, which is empty when the id is unknown. Unlike the synchronous
        /// query, it does not select FC.IDPESSOAFISICACOMPLEMENTARSEQ, so that property is not
        /// filled from this result.
        /// </summary>
        public async Task<List<PessoaFisica>> findPessoaFisicaAsync(long idParceiro)
        {
            // Binds the person id to the WHERE placeholder.
            object[] filter = { idParceiro };

            //Select 
            string sql = @"SELECT PF.IDPESSOAFISICA,
                                    PF.IDPESSOAFISICASEQ,
                                    PF.SEXO,
                                    PF.PESSOAPOLITICAMENTEEXPOSTA,
                                    PF.CPF,
                                    PF.DATANASCIMENTO,
                                    PF.IDCIDADENASCIMENTO,
                                    (CD.DESCRICAO || ' - ' || UF.SIGLA)AS CIDADENASCIMENTO,

                                    PF.IDPAISNACIONALIDADE AS IDPAISNACIONALIDADE,
                                    P.NACIONALIDADE AS PAISNACIONALIDADE,
                                    PF.RG,
                 
                                    PF.ORGAOEXPEDIDOR,
                                    PF.DATAEXPEDICAO,
                 
                                    PF.NOMEPAI,
                                    PF.NOMEMAE,
                 
                                    PF.LOCALTRABALHO,
                                    PF.DATAADMISSAOTRABALHO,
                                    PF.FONETRABALHO,
                                    PF.RENDAMENSAL,
                 
                                    PF.EMPREGADOR,
                                    PF.NUMERODEPENDENTES,
                                    
                                    PF.HOBBY,
                                    TF.DESCRICAO AS TIMEFUTEBOL,
                                    PF.IDTIMEDEFUTEBOL,
                                    PF.OPERADORA,
                                    FC.OPERADORA AS OPERADORACELULAR,

                                    FC.IDPESSOAFISICA AS IDPESSOAFISICACOMPLEMENTAR,
                                    FC.CELULAR AS CELULAR,
                                    FC.DATANASCIMENTOPAI AS DATANASCIMENTOPAI,
                                    FC.DATANASCIMENTOMAE AS DATANASCIMENTOMAE,
                                    FC.IDESTADOCIVIL AS IDESTADOCIVIL,
                                    EC.DESCRICAO AS ESTADOCIVIL,

                                    PF.IDIDIOMA,
                                    PF.IDTIPOORIGEMCLIENTEOPORTUNIDADE,
                                    I.DESCRICAO AS IDIOMA,
                                    TOC.DESCRICAO AS TIPOORIGEMCLIENTEOPORTUNIDADE,
                                    PF.IDOPERADORA,
                                    PF.IDOPERADORACELULAR,
                                    OP.DESCRICAO AS DESCRICAOOPERADORA,
                                    OPC.DESCRICAO AS DESCRICAOOPERADORACELULAR
                            FROM PESSOAFISICA PF
                            LEFT JOIN CIDADE CD ON CD.IDCIDADE = PF.IDCIDADENASCIMENTO
                            LEFT JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = CD.IDUNIDADEFEDERATIVA
                            LEFT JOIN PAIS P ON P.IDPAIS = PF.IDPAISNACIONALIDADE
                            LEFT JOIN PESSOAFISICACOMPLEMENTAR FC ON FC.IDPESSOAFISICA = PF.IDPESSOAFISICA
                            LEFT JOIN ESTADOCIVIL EC ON EC.IDESTADOCIVIL = FC.IDESTADOCIVIL
                            LEFT JOIN IDIOMA I ON I.IDIDIOMA = PF.IDIDIOMA
                            LEFT JOIN TIPOORIGEMCLIENTEOPORTUNIDADE TOC ON TOC.IDTIPOORIGEMCLIENTEOPORTUNIDADE = PF.IDTIPOORIGEMCLIENTEOPORTUNIDADE
                            LEFT JOIN OPERADORA OP ON OP.IDOPERADORA = PF.IDOPERADORA
                            LEFT JOIN OPERADORA OPC ON OPC.IDOPERADORA = PF.IDOPERADORACELULAR
                            LEFT JOIN TIMEDEFUTEBOL TF ON TF.IDTIMEDEFUTEBOL = PF.IDTIMEDEFUTEBOL
                            WHERE PF.IDPESSOAFISICA = ?";

            // Several rows come back only when the complement join matches more than one row for
            // the person.
            return await SelectAsync<PessoaFisica>(sql, filter);
        }

        /// <summary>
        /// Save the data about Complement PessoaFisica
        /// </summary>
        /// <param name="pessoaFisica">Pessoa Fisica</param>
        internal bool SalvarComplementar(PessoaFisica pessoaFisica)
        {
            // Starts as an empty array and is replaced in each switch branch before any SQL runs.
            object[] parameters = { };

            //Click = Insert, OperacaoLinha = DCTipoOperacao.INSERT
            DCTipoOperacao operacao = DCTipoOperacao.INSERT;

            // idPessoaFisicaComplementar is filled from FC.IDPESSOAFISICA by the find queries. A
            // person loaded with an existing complement row therefore has it set and is updated,
            // while a new object leaves it null and gets an insert.
            if (pessoaFisica.idPessoaFisicaComplementar != null)
                //Select = Update, OperacaoLinha = DCTipoOperacao.UPDATE
                operacao = DCTipoOperacao.UPDATE;

            // Only INSERT or UPDATE can reach this switch, because of the assignments above.
            switch (operacao)
            {
                // Takes a fresh sequence value before building the parameters, so the new row is
                // stored with it and the object carries it afterwards.
                case DCTipoOperacao.INSERT:
                    // The value comes from DralaTra.getInstance().getNextID with the
                    // "PESSOAFISICA" key, the same key the main person row uses.
                    pessoaFisica.idPessoaFisicaComplementarSeq = DralaTra.getInstance().getNextID("PESSOAFISICA");

                    // Order must follow the column list of the INSERT below. IDOperadoraCelular
                    // goes into the complement table's IDOPERADORA column, and idPessoaFisica
                    // links the row to its person.
                    parameters = new object[] { pessoaFisica.celular,
                                                pessoaFisica.dataNascimentoPai,
                                                pessoaFisica.dataNascimentoMae,
                                                pessoaFisica.idEstadoCivil,
                                                pessoaFisica.IDOperadoraCelular,
                                                pessoaFisica.idPessoaFisica,
                                                pessoaFisica.idPessoaFisicaComplementarSeq
                                                };

                    // Success is a result above zero from Execute; anything else returns false to
                    // the caller.
                    return Execute(@"INSERT INTO PESSOAFISICACOMPLEMENTAR (CELULAR, DATANASCIMENTOPAI, DATANASCIMENTOMAE, IDESTADOCIVIL, IDOPERADORA, IDPESSOAFISICA, IDPESSOAFISICACOMPLEMENTARSEQ )
                                                                   VALUES (?, ?, ?, ?, ?, ?, ?)", parameters) > 0;

                // Updates the complement row by IDPESSOAFISICA rather than by its own sequence
                // column.
                case DCTipoOperacao.UPDATE:
                    // A row saved without a sequence value, stored as 0 or null, gets one now. The
                    // SET clause below writes it, so after one update every complement row holds a
                    // sequence value.
                    if (pessoaFisica.idPessoaFisicaComplementarSeq == 0 || pessoaFisica.idPessoaFisicaComplementarSeq == null )
                    {
                        // Same key as on insert, so both paths draw from one sequence.
                        pessoaFisica.idPessoaFisicaComplementarSeq = DralaTra.getInstance().getNextID("PESSOAFISICA");
                    }

                    // The sequence sits before idPessoaFisica because the SET clause lists
                    // IDPESSOAFISICACOMPLEMENTARSEQ last and the WHERE placeholder comes after it.
                    parameters = new object[] { pessoaFisica.celular,
                                                pessoaFisica.dataNascimentoPai,
                                                pessoaFisica.dataNascimentoMae,
                                                pessoaFisica.idEstadoCivil,
                                                pessoaFisica.IDOperadoraCelular,
												pessoaFisica.idPessoaFisicaComplementarSeq,
                                                pessoaFisica.idPessoaFisica
                                                };

                    // Returns false when no complement row exists for the person id, since Execute
                    // then reports nothing above zero.
                    return Execute(@"UPDATE PESSOAFISICACOMPLEMENTAR SET CELULAR = ?, 
                                                                         DATANASCIMENTOPAI = ?, 
                                                                         DATANASCIMENTOMAE = ?,
                                                                         IDESTADOCIVIL = ?,
                                                                         IDOPERADORA = ?,
                                                                         IDPESSOAFISICACOMPLEMENTARSEQ = ?
                                                                   WHERE IDPESSOAFISICA = ?", parameters) > 0;
            }
            // Reached only if operacao held a value other than INSERT or UPDATE, which the code
            // above does not assign.
            return false;
        }

        #endregion

        #region [QUERY INSERT OR UPDATE]

        /// <summary>
        /// Writes the person row for the given operation, then the complement row, then the spouse
        /// through ConjugeRepository. The result is 0 if any checked step fails. INSERT returns
        /// idPessoaFisica on success and UPDATE returns 1. Any other operation writes nothing and
        /// returns idPessoaFisica unchanged. idPessoaFisica is supplied by the caller and is not
        /// generated here.
        /// </summary>
        public decimal InsertOrUpdatePessoaFisica(PessoaFisica pessoaFisica, DCTipoOperacao operacao)
        {
            // Each branch assigns its own array; the count differs, 28 values for insert and for
            // an update that sets the sequence, 27 for a plain update.
            object[] parameters = null;
            switch (operacao)
            {
                // New person rows always get a fresh IDPESSOAFISICASEQ before the insert.
                case DCTipoOperacao.INSERT:
                    // Stored on the object, so after the call the caller sees the sequence value
                    // that was written.
                    pessoaFisica.idPessoaFisicaSeq = DralaTra.getInstance().getNextID("PESSOAFISICA");

                    // Values follow the 28-column list of the INSERT exactly; adding a column
                    // means adding it at the same position in both. An empty or null cpf is stored
                    // as the text "0", so a blank CPF never reaches the table as empty. IDUSUARIO
                    // takes the id from MobileContext, not a field of pessoaFisica.
                    parameters = new object[] { pessoaFisica.numeroDependentes,
                                                pessoaFisica.rendaMensal,
                                                pessoaFisica.dataAdmissaoTrabalho,
                                                pessoaFisica.rg,
                                                (pessoaFisica.cpf.IsNullOrEmpty() ? "0" : pessoaFisica.cpf),
                                                pessoaFisica.foneTrabalho,
                                                pessoaFisica.localTrabalho,
                                                pessoaFisica.empregador,
                                                pessoaFisica.orgaoExpedidor,
                                                pessoaFisica.dataExpedicao,
                                                pessoaFisica.dataNascimento,
                                                pessoaFisica.nomePai,
                                                pessoaFisica.nomeMae,
                                                pessoaFisica.sexo,
                                                pessoaFisica.idCidadeNascimento,
                                                pessoaFisica.idPessoaFisica,
                                                MobileContext.Instance.getIdUsuario(),
                                                pessoaFisica.bloqueado,
                                                pessoaFisica.hobby,
                                                pessoaFisica.timeFutebol,
                                                pessoaFisica.IdIdioma,
                                                pessoaFisica.IdTipoOrigemClienteOportunidade,
                                                pessoaFisica.idPaisNacionalidade,
                                                pessoaFisica.PessoaPoliticamenteExposta,
                                                pessoaFisica.IDOperadora,
                                                pessoaFisica.IDOperadoraCelular,
                                                pessoaFisica.IDTimeDeFutebol,
                                                pessoaFisica.idPessoaFisicaSeq
                                               };

                    // A result of 0 from Insert stops the save before the complement or spouse
                    // rows are touched.
                    if (Insert(@"INSERT INTO PESSOAFISICA (NUMERODEPENDENTES, RENDAMENSAL, DATAADMISSAOTRABALHO, RG, CPF, 
                                                               FONETRABALHO, LOCALTRABALHO, EMPREGADOR, ORGAOEXPEDIDOR, DATAEXPEDICAO, 
                                                               DATANASCIMENTO, NOMEPAI, NOMEMAE, SEXO, IDCIDADENASCIMENTO, IDPESSOAFISICA, 
                                                               IDUSUARIO, BLOQUEADO, HOBBY, TIMEFUTEBOL, IDIDIOMA, IDTIPOORIGEMCLIENTEOPORTUNIDADE, IDPAISNACIONALIDADE, PESSOAPOLITICAMENTEEXPOSTA, IDOPERADORA, IDOPERADORACELULAR, IDTIMEDEFUTEBOL, IDPESSOAFISICASEQ)
                                                     VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)", parameters, true, true) == 0)
                    {
                        // 0 tells the caller nothing was saved past this point.
                        return 0;
                    }

                    //Salvando campos complementares
                    if (!SalvarComplementar(pessoaFisica))
                        return 0;

                    // The spouse row is saved under the person id. A false result makes the whole
                    // insert report 0, though the person and complement rows written above remain.
                    if (!new ConjugeRepository().InsertOrUpdateConjuge(pessoaFisica.conjuge, pessoaFisica.idPessoaFisica))
                    {
                        return 0;
                    }

                    // Falls out of the switch to return the person id.
                    break;

                // Updates by IDPESSOAFISICA and also fills IDPESSOAFISICASEQ when the stored
                // object has none.
                case DCTipoOperacao.UPDATE:
                    // Example: a record saved without a sequence arrives with idPessoaFisicaSeq 0,
                    // gets a new value here, and the SET clause writes it. A record that already
                    // has, say, 57 takes the other branch and keeps 57 untouched.
                    if (pessoaFisica.idPessoaFisicaSeq == 0)
                    {
                        // Uses the same "PESSOAFISICA" key as the insert path.
                        pessoaFisica.idPessoaFisicaSeq = DralaTra.getInstance().getNextID("PESSOAFISICA");


                        // Unlike the insert array, idPessoaFisica moves to the end, where it binds
                        // the WHERE clause, and the sequence comes just before it to match the SET
                        // order.
                        parameters = new object[] { pessoaFisica.numeroDependentes,
                                                pessoaFisica.rendaMensal,
                                                pessoaFisica.dataAdmissaoTrabalho,
                                                pessoaFisica.rg,
                                                (pessoaFisica.cpf.IsNullOrEmpty() ? "0" : pessoaFisica.cpf),
                                                pessoaFisica.foneTrabalho,
                                                pessoaFisica.localTrabalho,
                                                pessoaFisica.empregador,
                                                pessoaFisica.orgaoExpedidor,
                                                pessoaFisica.dataExpedicao,
                                                pessoaFisica.dataNascimento,
                                                pessoaFisica.nomePai,
                                                pessoaFisica.nomeMae,
                                                pessoaFisica.sexo,
                                                pessoaFisica.idCidadeNascimento,
                                                MobileContext.Instance.getIdUsuario(),
                                                pessoaFisica.bloqueado,
                                                pessoaFisica.hobby,
                                                pessoaFisica.timeFutebol,
                                                pessoaFisica.IdIdioma,
                                                pessoaFisica.IdTipoOrigemClienteOportunidade,
                                                pessoaFisica.idPaisNacionalidade,
                                                pessoaFisica.PessoaPoliticamenteExposta,
                                                pessoaFisica.IDOperadora,
                                                pessoaFisica.IDOperadoraCelular,
                                                pessoaFisica.IDTimeDeFutebol,
                                                pessoaFisica.idPessoaFisicaSeq,
                                                pessoaFisica.idPessoaFisica
                };


                        // The third argument true is passed through to Execute; its row count is
                        // not used here.
                        Execute(@"UPDATE PESSOAFISICA
                                       SET NUMERODEPENDENTES=?, RENDAMENSAL=?, DATAADMISSAOTRABALHO=?, RG=?, 
                                           CPF=?, FONETRABALHO=?, LOCALTRABALHO=?, EMPREGADOR=?, ORGAOEXPEDIDOR=?, 
                                           DATAEXPEDICAO=?, DATANASCIMENTO=?, NOMEPAI=?, NOMEMAE=?, SEXO=?, 
                                           IDCIDADENASCIMENTO=?, IDUSUARIO=?, BLOQUEADO=?, HOBBY=?, TIMEFUTEBOL=?, IDIDIOMA=?, IDTIPOORIGEMCLIENTEOPORTUNIDADE=?, IDPAISNACIONALIDADE =?,PESSOAPOLITICAMENTEEXPOSTA =?
                                           ,IDOPERADORA =?, IDOPERADORACELULAR =?, IDTIMEDEFUTEBOL = ?, IDPESSOAFISICASEQ = ? 
                                     WHERE IDPESSOAFISICA = ?", parameters, true);
                    }
                    else
                    {
                        // Same values as the branch above minus the sequence: 26 SET values plus
                        // the id for the WHERE clause.
                        parameters = new object[] { pessoaFisica.numeroDependentes,
                                                pessoaFisica.rendaMensal,
                                                pessoaFisica.dataAdmissaoTrabalho,
                                                pessoaFisica.rg,
                                                (pessoaFisica.cpf.IsNullOrEmpty() ? "0" : pessoaFisica.cpf),
                                                pessoaFisica.foneTrabalho,
                                                pessoaFisica.localTrabalho,
                                                pessoaFisica.empregador,
                                                pessoaFisica.orgaoExpedidor,
                                                pessoaFisica.dataExpedicao,
                                                pessoaFisica.dataNascimento,
                                                pessoaFisica.nomePai,
                                                pessoaFisica.nomeMae,
                                                pessoaFisica.sexo,
                                                pessoaFisica.idCidadeNascimento,
                                                MobileContext.Instance.getIdUsuario(),
                                                pessoaFisica.bloqueado,
                                                pessoaFisica.hobby,
                                                pessoaFisica.timeFutebol,
                                                pessoaFisica.IdIdioma,
                                                pessoaFisica.IdTipoOrigemClienteOportunidade,
                                                pessoaFisica.idPaisNacionalidade,
                                                pessoaFisica.PessoaPoliticamenteExposta,
                                                pessoaFisica.IDOperadora,
                                                pessoaFisica.IDOperadoraCelular,
                                                pessoaFisica.IDTimeDeFutebol,
                                                pessoaFisica.idPessoaFisica
                        };
                        // Leaves IDPESSOAFISICASEQ as it already is in the table.
                        Execute(@"UPDATE PESSOAFISICA
                                       SET NUMERODEPENDENTES=?, RENDAMENSAL=?, DATAADMISSAOTRABALHO=?, RG=?, 
                                           CPF=?, FONETRABALHO=?, LOCALTRABALHO=?, EMPREGADOR=?, ORGAOEXPEDIDOR=?, 
                                           DATAEXPEDICAO=?, DATANASCIMENTO=?, NOMEPAI=?, NOMEMAE=?, SEXO=?, 
                                           IDCIDADENASCIMENTO=?, IDUSUARIO=?, BLOQUEADO=?, HOBBY=?, TIMEFUTEBOL=?, IDIDIOMA=?, IDTIPOORIGEMCLIENTEOPORTUNIDADE=?, IDPAISNACIONALIDADE =?,PESSOAPOLITICAMENTEEXPOSTA =?
                                           ,IDOPERADORA =?, IDOPERADORACELULAR =?, IDTIMEDEFUTEBOL = ?
                                     WHERE IDPESSOAFISICA = ?", parameters, true);
                    }
                    //Salvando campos complementares
                    if (!SalvarComplementar(pessoaFisica))
                        return 0;

                    //Salvando conjuge
                    return (new ConjugeRepository().InsertOrUpdateConjuge(pessoaFisica.conjuge, pessoaFisica.idPessoaFisica) ? 1 : 0);

            }
            // Reached after a successful insert, or directly when operacao is neither INSERT nor
            // UPDATE.
            return pessoaFisica.idPessoaFisica;
        }

        #endregion

        #region [QUERY DELETE]

        /// <summary>
        /// Removes a person and the rows that depend on it, by person id.
        /// </summary>
        public bool deletePessoaFisica(long idPessoaFisica)
        {
            // Replaced below before first use.
            object[] filter = { };

            #region [DELETA PESSOAFISICACOMPLEMENTAR]

            // One id binds the single placeholder of the complement DELETE.
            filter = new object[] { idPessoaFisica };

            // The complement row goes first, then spouse and children, and the person row last, so
            // no dependent row is left pointing at a deleted person.
            Execute(@"DELETE FROM PESSOAFISICACOMPLEMENTAR WHERE IDPESSOAFISICA = ?", filter);

            #endregion

            #region [DELETA CONJUGE]

            // Deletes CONJUGE rows whose IDPESSOAFISICA equals the person id.
            RemoverFilhos("CONJUGE", "IDPESSOAFISICA", idPessoaFisica);

            #endregion

            #region [DELETA FILHOS]

            // Same for FILHO rows.
            RemoverFilhos("FILHO", "IDPESSOAFISICA", idPessoaFisica);

            #endregion

            #region [DELETA PESSOAFISICAS]

            // The parent row goes only after all dependents above are gone.
            Delete("PESSOAFISICA", "IDPESSOAFISICA", idPessoaFisica);

            #endregion

            // Always true; the results of the individual delete calls are not inspected.
            return true;
        }
        #endregion

        #region [VERIFICA SE CPF EXISTE]

        /// <summary>
        /// Tells whether any other person already uses the given CPF, excluding the row with id
        /// idParceiro so a record does not conflict with itself. Example: person 10 with CPF "X"
        /// checked as (10, "X") returns false unless another row holds "X"; a new record checked
        /// with id 0 matches any row. Since blank CPFs are saved as "0", checking "0" finds those
        /// rows.
        /// </summary>
        public bool VerificaCPFExiste(long idParceiro, string cpf)
        {
            // Count() > 0 loads the matching rows and tests whether any came back.
            return this.Select<PessoaFisica>("SELECT IDPESSOAFISICA FROM PESSOAFISICA WHERE CPF = ? AND IDPESSOAFISICA <> ?", new object[] { cpf, idParceiro }).Count() > 0;
        }

        #endregion

        #endregion

    }

   

}
