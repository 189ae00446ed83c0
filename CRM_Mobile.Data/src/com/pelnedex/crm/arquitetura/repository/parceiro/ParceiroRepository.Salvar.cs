/*
 * Saves a partner row in the PARCEIRO table and serves a few lookups for the partner screens.
 * InsertOrUpdateParceiro treats an idParceiro of -1 as a new record. For a new record it takes ids
 * from DralaTra, fills defaults from MobileContext and Contexto, and runs a positional INSERT. Any
 * other id runs an UPDATE; when alterouParecerGerenteOuConsultor is set, both the parameter list
 * and the SQL grow by four parecer columns. A write that affects rows then links the partner to
 * its type through associaTipoParceiro. findTimes and findOperadoras build fixed in-memory lists
 * sorted by name, and the other methods query with ? placeholders bound in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using com.pelnedex.crm.contracts.parceiro;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.time;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.operadora;
using com.pelnedex.crm.utils.enuns;
using CRM_Mobile.Domain;
using com.pelnedex.crm.domain.parceiroimagem;

namespace com.pelnedex.crm.arquitetura.repository.parceiro
{
    /// <summary>
    /// <para>Projeto: Vendas Mobile</para>
    /// <para>Classe:  ParceiroRepository.cs</para>
    /// <para>Descrição: Classe responsável pelo repositório do parceiro.</para>
    /// </summary>
    public partial class ParceiroRepository : Repository<Parceiro>, IParceiroRepository
    {
        #region Metodos

        /// <summary>
        /// Método responsável por inserir ou atualizar a tabela parceiro.
        /// </summary>
        /// <param name="parceiro">Objeto parceiro.</param>
        /// <returns>Retorna se a tarefa ocorreu com sucesso.</returns>
        public bool InsertOrUpdateParceiro(Parceiro parceiro)
        {
            // Every newly inserted partner is stored as active; the value the caller put in
            // parceiro.ativo is overwritten on insert but used as-is on update.
            Int32 ativoPadrao = 1;
            // Filled by whichever branch runs. Its order must match the ? placeholders of that
            // branch's SQL one for one, because binding is positional.
            List<object> parametros = null;
            // Row count returned by Insert or Execute. It stays 0 if neither branch runs, which
            // makes the method return false.
            Int32 retornoSql = 0;

            // Defaults to UPDATE; only the -1 sentinel below switches it to INSERT. Any other id,
            // including 0 or an id with no existing row, takes the UPDATE path.
            var tipoOperacao = DCTipoOperacao.UPDATE;
            // -1 marks a partner created on the device that has no id yet. The new id is written
            // back into the caller's object, so after the call the caller sees the real id.
            if (parceiro.idParceiro == -1)
            {
                // Asks DralaTra for the next id under the "PARCEIRO" key. A returned -1 is treated
                // as failure just below.
                parceiro.idParceiro = DralaTra.getInstance().getNextID("PARCEIRO");
                // A -1 from the generator means no id could be produced. The object is left
                // holding -1, so a later call will try the insert again.
                if (parceiro.idParceiro.Equals(-1L))
                {
                    // Aborts before any SQL runs. The message tells the user to synchronize, so
                    // the caller must catch this exception rather than expect a false return.
                    throw new Exception("Não foi possível inserir o registro. Realize uma sincronização.");
                }
                // Only reached after a valid id was obtained, so the INSERT branch always has a
                // real idParceiro to bind.
                tipoOperacao = DCTipoOperacao.INSERT;
            }

            // Exactly one branch runs, and each sets parametros and retornoSql for its own SQL
            // text.
            switch (tipoOperacao)
            {
                case DCTipoOperacao.INSERT:
                    // The business group always comes from the mobile context on insert. Whatever
                    // the caller set is ignored, and the UPDATE branch never changes this column.
                    parceiro.idGrupoEmpresarial = MobileContext.Instance.getIdGrupoEmpresarial();
                    // .Date drops the time of day, so a record created at 15:42 is stored with a
                    // registration date of that day at 00:00. dataUltimaAtualizacao is not set
                    // here and is inserted with whatever the object already holds.
                    parceiro.dataCadastro = Contexto.Instance.DataHoraAtual.Date;
                    // Overwrites the caller's value so that new partners always start active.
                    parceiro.ativo = ativoPadrao;
                    // The code is drawn with a second call to the same generator and key used for
                    // idParceiro. Unlike the id, this result is not checked for -1.
                    parceiro.codigo = DralaTra.getInstance().getNextID("PARCEIRO");

                    // The order here mirrors the INSERT column list exactly, 31 values for 31
                    // placeholders, so a column added to one must be added to the other at the
                    // same position. The nullable local and superior ids are converted to Decimal?
                    // and passed as null when absent. A parecer user id of -1 is replaced by the
                    // logged-in user's id, while null or any other value passes through unchanged.
                    // recebePremiacao is stored as 1 only when it is true, and as 0 for any other
                    // value.
                    parametros = new List<Object> {   parceiro.idParceiro,
                                                      parceiro.nome,
                                                      parceiro.descricao,
                                                      parceiro.ativo,
                                                      parceiro.dataUltimaAtualizacao,
                                                      parceiro.codigo,
                                                      parceiro.tipoPessoa,
                                                      parceiro.dataCadastro,
                                                      parceiro.email,
                                                      parceiro.homePage,
                                                      parceiro.idGrupoEmpresarial,
                                                      parceiro.idLocalPadrao == null ? (Decimal?)null : (Decimal)parceiro.idLocalPadrao.Value,
                                                      parceiro.numeroMatricula,
                                                      parceiro.observacao,
                                                      parceiro.parecerGerente,
                                                      parceiro.parecerConsultor,
                                                      (parceiro.IDUsuarioUltimaAlteracaoParecerGerente.GetValueOrDefault() == -1 && parceiro.IDUsuarioUltimaAlteracaoParecerGerente != null) ? MobileContext.Instance.getIdUsuario() : parceiro.IDUsuarioUltimaAlteracaoParecerGerente, // Converte o id do usuario para o logado no sistema se é inserção no mobile
                                                      (parceiro.IDUsuarioUltimaAlteracaoParecerConsultor.GetValueOrDefault() == -1 && parceiro.IDUsuarioUltimaAlteracaoParecerConsultor != null) ? MobileContext.Instance.getIdUsuario() : parceiro.IDUsuarioUltimaAlteracaoParecerConsultor, // Converte o id do usuario para o logado no sistema se é inserção no mobile
                                                      parceiro.IDUsuarioCriacao,
                                                      parceiro.IDUsuarioAlteracao,
                                                      parceiro.idParceiroSuperior == null ? (Decimal?)null : (Decimal)parceiro.idParceiroSuperior.Value,
                                                      parceiro.utilizaServicoMaquinaTerceiro,
                                                      parceiro.prestaServicoMaquinaTerceiro,
                                                      parceiro.clientenaocliente,
                                                      parceiro.Prospect,
                                                      parceiro.Revenda,
                                                      parceiro.Facebook,
                                                      parceiro.Instagram,
                                                      parceiro.Linkedin,
                                                      parceiro.Anonimizado,
                                                      parceiro.recebePremiacao == true ? 1 : 0
                    };

                    // Runs the INSERT with the positional parameters. The returned count decides
                    // below whether the type association runs and whether the method reports
                    // success.
                    retornoSql = this.Insert(
                                         @"INSERT INTO PARCEIRO(IDPARCEIRO, 
                                                     NOME, 
                                                     DESCRICAO, 
                                                     ATIVO, 
                                                     DATAULTIMAATUALIZACAO, 
                                                     CODIGO, 
                                                     TIPOPESSOA, 
                                                     DATACADASTRO, 
                                                     EMAIL, 
                                                     HOMEPAGE,
                                                     IDGRUPOEMPRESARIAL,
                                                     IDLOCALPADRAO,
                                                     NUMEROMATRICULA,
                                                     OBSERVACAO,
                                                     PARECERGERENTE,
                                                     PARECERCONSULTOR,
                                                     IDUSUARIOULTIMAALTERACAOGERENTE,
                                                     IDUSUARIOULTIMAALTERACAOCONSULTOR,
                                                     IDUSUARIOCRIACAO,
                                                     IDUSUARIOALTERACAO,
                                                     IDPARCEIROSUPERIOR,
                                                     UTILIZASERVICOMAQUINATERCEIRO, 
                                                     PRESTASERVICOMAQUINATERCEIRO,
                                                     CLIENTENAOCLIENTE,
                                                     PROSPECT,
                                                     REVENDA ,
                                                     FACEBOOK,
                                                     INSTAGRAM,
                                                     LINKEDIN,
                                                     ANONIMIZADO,
                                                     RECEBEPREMIACAO) 
                                     VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)", parametros.ToArray(), true, true);
                    // Leaves the switch with retornoSql holding the insert result.
                    break;
                // Existing partner: only the editable columns are rewritten, and
                // IDGRUPOEMPRESARIAL, DATACADASTRO, NUMEROMATRICULA, IDUSUARIOCRIACAO and
                // ANONIMIZADO are left untouched.
                case DCTipoOperacao.UPDATE:
                        // Stamps the update date without the time of day, and writes it back into
                        // the caller's object as well as the row.
                        parceiro.dataUltimaAtualizacao = Contexto.Instance.DataHoraAtual.Date;
                        // This base list matches the UPDATE statement when no parecer columns are
                        // included: 21 SET values and then the id for the WHERE clause, always
                        // last. idLocalPadrao is passed as it is here, without the Decimal
                        // conversion used on insert.
                        parametros = new List<object>() {   parceiro.nome,
                                                            parceiro.codigo,
                                                            parceiro.descricao,
                                                            parceiro.dataUltimaAtualizacao,
                                                            parceiro.email,
                                                            parceiro.homePage,                                                          
                                                            parceiro.ativo,
                                                            parceiro.idLocalPadrao,
                                                            parceiro.observacao,
                                                            parceiro.IDUsuarioAlteracao,
                                                            parceiro.idParceiroSuperior == null ? (Decimal?)null : (Decimal)parceiro.idParceiroSuperior.Value,
                                                            parceiro.utilizaServicoMaquinaTerceiro,
                                                            parceiro.prestaServicoMaquinaTerceiro,
                                                            parceiro.tipoPessoa,
                                                            parceiro.clientenaocliente,
                                                            parceiro.Prospect,
                                                            parceiro.Facebook,
                                                            parceiro.Instagram,
                                                            parceiro.Linkedin,
                                                            parceiro.Revenda,
                                                            parceiro.recebePremiacao == true ? 1 : 0,
                                                            parceiro.idParceiro
                        };

                        // The four parecer values must sit between OBSERVACAO (index 8) and
                        // IDUSUARIOALTERACAO. Inserting at 9, 10, 11 and 12 in this order pushes
                        // IDUSUARIOALTERACAO from index 9 to 13, matching where tratamentoUpdate
                        // places the four extra SET clauses.
                        if (parceiro.alterouParecerGerenteOuConsultor)
                        {
                            // Inserting at 9 moves the previous element at 9, IDUsuarioAlteracao,
                            // to index 10. Each following insert moves it one further.
                            parametros.Insert(9, parceiro.parecerGerente);
                            // parecerConsultor now sits at 10, directly after parecerGerente,
                            // matching PARECERCONSULTOR in the SQL fragment.
                            parametros.Insert(10, parceiro.parecerConsultor);
                            // Same rule as on insert: -1 becomes the logged-in user's id, and null
                            // or any other id is kept.
                            parametros.Insert(11, parceiro.IDUsuarioUltimaAlteracaoParecerGerente.GetValueOrDefault() == -1 && parceiro.IDUsuarioUltimaAlteracaoParecerGerente != null ? MobileContext.Instance.getIdUsuario() : parceiro.IDUsuarioUltimaAlteracaoParecerGerente);
                            // Index 12 is the last extra slot. After this line the list holds 26
                            // values, which matches the 26 placeholders of the extended statement.
                            parametros.Insert(12, parceiro.IDUsuarioUltimaAlteracaoParecerConsultor.GetValueOrDefault() == -1 && parceiro.IDUsuarioUltimaAlteracaoParecerConsultor != null  ? MobileContext.Instance.getIdUsuario() : parceiro.IDUsuarioUltimaAlteracaoParecerConsultor);
                        }

                        // Empty unless the parecer flag is set, so the default UPDATE leaves the
                        // parecer columns and their user ids unchanged in the row.
                        String tratamentoUpdate = String.Empty;
                        // Must test the same flag as the parameter block above. If only one of
                        // them changed, the number and position of placeholders would no longer
                        // match the values.
                        if (parceiro.alterouParecerGerenteOuConsultor)
                        {
                            // The trailing comma lets this fragment sit directly before
                            // IDUSUARIOALTERACAO in the concatenated SET clause.
                            tratamentoUpdate = @"PARECERGERENTE = ?,
                                            PARECERCONSULTOR = ?,
                                            IDUSUARIOULTIMAALTERACAOGERENTE = ?,
                                            IDUSUARIOULTIMAALTERACAOCONSULTOR = ?,";
                        }

                        // The statement is built by concatenating the fixed SQL with
                        // tratamentoUpdate, and all data still goes through ? placeholders. It
                        // touches only the row whose IDPARCEIRO equals the last parameter, so an
                        // id with no row returns 0.
                        retornoSql = this.Execute(@"UPDATE PARCEIRO 
                                        SET NOME = ?, 
                                            CODIGO = ?, 
                                            DESCRICAO = ?, 
                                            DATAULTIMAATUALIZACAO = ?, 
                                            EMAIL = ?,
                                            HOMEPAGE = ?,
                                            ATIVO = ?,
                                            IDLOCALPADRAO = ?,
                                            OBSERVACAO = ?,
                                            " + tratamentoUpdate + @"
                                            IDUSUARIOALTERACAO = ?,
                                            IDPARCEIROSUPERIOR = ?,
                                            UTILIZASERVICOMAQUINATERCEIRO = ?, 
                                            PRESTASERVICOMAQUINATERCEIRO = ?,
                                            TIPOPESSOA = ?,
                                            CLIENTENAOCLIENTE = ?,
                                            PROSPECT = ?,
                                            FACEBOOK = ?,
                                            INSTAGRAM = ?,
                                            LINKEDIN = ?,
                                            REVENDA = ?,
                                            recebepremiacao = ?
                                      WHERE IDPARCEIRO = ?", parametros.ToArray(), true);
                    // Leaves the switch with retornoSql holding the number of rows the UPDATE
                    // changed.
                    break;
            }

            // Success means at least one row was written. Zero rows, for example an UPDATE whose
            // id matches nothing, skips the type association and returns false.
            if (retornoSql > 0)
            {
                // The type link is written only when a type is set on the object. A null
                // idTipoParceiro leaves any existing association unchanged.
                if (parceiro.idTipoParceiro.HasValue)
                {
                    // Runs after the partner row exists, so the association refers to an id that
                    // has already been inserted or updated.
                    associaTipoParceiro(parceiro.idParceiro, parceiro.idTipoParceiro.Value);
                }
                // True is returned only after the type association call finishes without throwing.
                return true;
            }

            // Reached only when no row was affected; generator failures throw earlier instead of
            // returning false.
            return false;       
        }
        
        /// <summary>
        /// Neste método retorna todos os times para serem usados na tela de pesquisa de parceiro.
        /// </summary>
        /// <returns>Retorna todos os times.</returns>
        public List<Time> findTimes()
        {
            // The list is rebuilt on every call and then sorted by nomeTime with the default
            // string comparer, so idTime has no effect on display order. "Outros" appears in
            // alphabetical position, not at the end, and accented names such as "São Paulo" fall
            // where the current culture's comparison puts them.
            return new List<Time>() {
                new Time() { idTime = 1, nomeTime = "3 de Febrero" },
                new Time() { idTime = 2, nomeTime = "América-MG" },
                new Time() { idTime = 3, nomeTime = "Atlético" },
                new Time() { idTime = 4, nomeTime = "Atlético-MG" },
                new Time() { idTime = 5, nomeTime = "Atlético-PR" },
                new Time() { idTime = 6, nomeTime = "Avaí" },
                new Time() { idTime = 7, nomeTime = "Bahia" },
                new Time() { idTime = 8, nomeTime = "Botafogo" },
                new Time() { idTime = 9, nomeTime = "Bragantino" },
                new Time() { idTime = 10, nomeTime = "Bragança" },
                new Time() { idTime = 11, nomeTime = "Brasil de Pelotas" },                
                new Time() { idTime = 12, nomeTime = "CRB Maceió" },
                new Time() { idTime = 13, nomeTime = "Ceará" },
                new Time() { idTime = 14, nomeTime = "Cerro Porteño" },
                new Time() { idTime = 15, nomeTime = "Chapecoense" },
                new Time() { idTime = 16, nomeTime = "Corinthians" },
                new Time() { idTime = 17, nomeTime = "Coritiba" },
                new Time() { idTime = 18, nomeTime = "Criciúma" },
                new Time() { idTime = 19, nomeTime = "Cruzeiro" },
                new Time() { idTime = 55, nomeTime = "Cuiabá" },
                new Time() { idTime = 20, nomeTime = "Deportivo Santaní" },                
                new Time() { idTime = 21, nomeTime = "Figueirense" },
                new Time() { idTime = 22, nomeTime = "Flamengo" },
                new Time() { idTime = 23, nomeTime = "Fluminense" },
                new Time() { idTime = 24, nomeTime = "Goiás" },
                new Time() { idTime = 25, nomeTime = "Grêmio" },
                new Time() { idTime = 26, nomeTime = "Guarani" },
                new Time() { idTime = 27, nomeTime = "Independiente FBC" },
                new Time() { idTime = 28, nomeTime = "Internacional" },
                new Time() { idTime = 29, nomeTime = "Joinville" },
                new Time() { idTime = 30, nomeTime = "Libertad" },
                new Time() { idTime = 31, nomeTime = "Londrina" },
                new Time() { idTime = 32, nomeTime = "Luverdense" },
                new Time() { idTime = 33, nomeTime = "Nacional" },
                new Time() { idTime = 34, nomeTime = "Náutico" },
                new Time() { idTime = 35, nomeTime = "Oeste" },
                new Time() { idTime = 36, nomeTime = "Olimpia" },
                new Time() { idTime = 37, nomeTime = "Outros" },
                new Time() { idTime = 38, nomeTime = "Palmeiras" },
                new Time() { idTime = 39, nomeTime = "Paraná" },
                new Time() { idTime = 40, nomeTime = "Paysandu" },
                new Time() { idTime = 41, nomeTime = "Ponte Preta" },
                new Time() { idTime = 42, nomeTime = "Rive Plate (Assunción)" },
                new Time() { idTime = 43, nomeTime = "Sampaio" },
                new Time() { idTime = 44, nomeTime = "San Lorenzo" },
                new Time() { idTime = 45, nomeTime = "Santa Cruz" },
                new Time() { idTime = 46, nomeTime = "Santos" },
                new Time() { idTime = 47, nomeTime = "Sol de América" },
                new Time() { idTime = 48, nomeTime = "Sport Recife" },
                new Time() { idTime = 49, nomeTime = "Sportivo Luqueño" },
                new Time() { idTime = 50, nomeTime = "São Paulo" },
                new Time() { idTime = 51, nomeTime = "Tupi" },
                new Time() { idTime = 52, nomeTime = "Vasco da Gama" },
                new Time() { idTime = 53, nomeTime = "Vila Nova" },
                new Time() { idTime = 54, nomeTime = "Vitória" },
                new Time() { idTime = 55, nomeTime = "Operário" }      
            }.OrderBy(s => s.nomeTime). ToList();
        }

        /// <summary>
        /// Neste método retorna todas as operadoras para serem usados na tela de pesquisa de parceiro.
        /// </summary>
        /// <returns>Retorna todas as operadoras.</returns>
        public List<Operadora> findOperadoras()
        {
            // Rebuilt on each call and sorted by nomeOperadora with the default string comparer,
            // so the order depends on name text rather than idOperadora. For example, "51 Brasil"
            // sorts ahead of the letters and "Outros" lands among the O entries.
            return new List<Operadora>() {
                new Operadora() { idOperadora = 1, nomeOperadora = "51 Brasil"},
                new Operadora() { idOperadora = 2, nomeOperadora = "Aerotech"},
                new Operadora() { idOperadora = 3, nomeOperadora = "Algar Telecom"},
                new Operadora() { idOperadora = 4, nomeOperadora = "Alpamayo"},
                new Operadora() { idOperadora = 5, nomeOperadora = "Alpha Nobilis"},
                new Operadora() { idOperadora = 6, nomeOperadora = "America Net"},
                new Operadora() { idOperadora = 7, nomeOperadora = "Amigo"},
                new Operadora() { idOperadora = 8, nomeOperadora = "BBT Brasil"},
                new Operadora() { idOperadora = 9, nomeOperadora = "BT Communications"},
                new Operadora() { idOperadora = 10, nomeOperadora = "Cabo Telecom"},
                new Operadora() { idOperadora = 11, nomeOperadora = "Cambridge"},
                new Operadora() { idOperadora = 12, nomeOperadora = "Claro"},
                new Operadora() { idOperadora = 13, nomeOperadora = "Convergia"},
                new Operadora() { idOperadora = 14, nomeOperadora = "Copaco Movil"},
                new Operadora() { idOperadora = 15, nomeOperadora = "DIALDATA TELECOM"},
                new Operadora() { idOperadora = 16, nomeOperadora = "Dollarphone"},
                new Operadora() { idOperadora = 17, nomeOperadora = "DSLI"},
                new Operadora() { idOperadora = 18, nomeOperadora = "Easytone"},
                new Operadora() { idOperadora = 19, nomeOperadora = "Embratel / NET / Claro"},
                new Operadora() { idOperadora = 20, nomeOperadora = "Engevox"},
                new Operadora() { idOperadora = 21, nomeOperadora = "Epsilon"},
                new Operadora() { idOperadora = 22, nomeOperadora = "Espas"},
                new Operadora() { idOperadora = 23, nomeOperadora = "Fale 65"},
                new Operadora() { idOperadora = 24, nomeOperadora = "Falkland/IPCorp"},
                new Operadora() { idOperadora = 25, nomeOperadora = "Fonar"},
                new Operadora() { idOperadora = 26, nomeOperadora = "Global Crossing(Impsat)"},
                new Operadora() { idOperadora = 27, nomeOperadora = "GOIÁS TELECOM"},
                new Operadora() { idOperadora = 28, nomeOperadora = "Golden Line"},
                new Operadora() { idOperadora = 29, nomeOperadora = "GT Group"},
                new Operadora() { idOperadora = 30, nomeOperadora = "GVT"},
                new Operadora() { idOperadora = 31, nomeOperadora = "Hello Brazil"},
                new Operadora() { idOperadora = 32, nomeOperadora = "Hit Telecomunicações"},
                new Operadora() { idOperadora = 33, nomeOperadora = "Hoje"},
                new Operadora() { idOperadora = 34, nomeOperadora = "IDT (Minas Gerais)"},
                new Operadora() { idOperadora = 35, nomeOperadora = "Intelig"},
                new Operadora() { idOperadora = 36, nomeOperadora = "ITACEU"},
                new Operadora() { idOperadora = 37, nomeOperadora = "Konecta"},
                new Operadora() { idOperadora = 38, nomeOperadora = "LigueMAX"},
                new Operadora() { idOperadora = 39, nomeOperadora = "LinkNET"},
                new Operadora() { idOperadora = 40, nomeOperadora = "Locaweb"},
                new Operadora() { idOperadora = 41, nomeOperadora = "Nebracam"},
                new Operadora() { idOperadora = 42, nomeOperadora = "Neotelecom"},
                new Operadora() { idOperadora = 43, nomeOperadora = "Nextel"},
                new Operadora() { idOperadora = 44, nomeOperadora = "Nextel"},
                new Operadora() { idOperadora = 45, nomeOperadora = "Nexus"},
                new Operadora() { idOperadora = 46, nomeOperadora = "Oi"},
                new Operadora() { idOperadora = 47, nomeOperadora = "Ostara"},
                new Operadora() { idOperadora = 48, nomeOperadora = "OTS"},
                new Operadora() { idOperadora = 49, nomeOperadora = "Outros"},
                new Operadora() { idOperadora = 50, nomeOperadora = "Personal"},
                new Operadora() { idOperadora = 51, nomeOperadora = "Plenna"},
                new Operadora() { idOperadora = 52, nomeOperadora = "Redevox"},
                new Operadora() { idOperadora = 53, nomeOperadora = "Sercomtel"},
                new Operadora() { idOperadora = 54, nomeOperadora = "Sermatel"},
                new Operadora() { idOperadora = 55, nomeOperadora = "SmartTelecom|76Telecom"},
                new Operadora() { idOperadora = 56, nomeOperadora = "Spin"},
                new Operadora() { idOperadora = 57, nomeOperadora = "Telebit"},
                new Operadora() { idOperadora = 58, nomeOperadora = "Teledados"},
                new Operadora() { idOperadora = 59, nomeOperadora = "Tigo"},
                new Operadora() { idOperadora = 60, nomeOperadora = "TIM"},
                new Operadora() { idOperadora = 61, nomeOperadora = "Transit Telecom"},
                new Operadora() { idOperadora = 62, nomeOperadora = "Viacom"},
                new Operadora() { idOperadora = 63, nomeOperadora = "Viper"},
                new Operadora() { idOperadora = 64, nomeOperadora = "Vipway"},
                new Operadora() { idOperadora = 65, nomeOperadora = "Vivo"},
                new Operadora() { idOperadora = 66, nomeOperadora = "Voitel"}
            }.OrderBy(s => s.nomeOperadora).ToList();
        }

        /// <summary>
        /// Método responsável por retornar se o parceiro tem bloqueio de prazo ativo
        /// </summary>
        /// <param name="idParceiro">Identificador do parceiro</param>
        /// <returns>true caso tenha bloqueio de prazo</returns>
        public bool BloqueioPrazo(long idParceiro)
        {
            // COALESCE turns a NULL BLOQUEIOPRAZO into 0, so a partner without the flag set reads
            // as unblocked.
            var bloqueio = ExecuteScalar<int>(@"SELECT COALESCE(BLOQUEIOPRAZO,0) 
                                   FROM PARCEIRO 
                                  WHERE IDPARCEIRO = ?", idParceiro, "");
            // Any positive value counts as a block. For example, 1 returns true, while 0, NULL
            // (turned into 0 above) or a negative value returns false.
            return bloqueio > 0;
        }

        /// <summary>
        /// Método responsável por retornar lista de parceiros pelo TipoParceiro
        /// </summary>
        /// <param name="IDTipoParceiro">Id do tipo do parceiro para pesquisa</param>
        /// <returns>lista de parceiros</returns>
        public List<Parceiro> GetParceiroPorTipoParceiro(long IDTipoParceiro)
        {
            // Lists partners whose current type equals the given id, sorted by name, with a
            // constant -1 in IDUSUARIOPARCEIRO. CPFCNPJ takes the CPF from PESSOAFISICA, or the
            // CGC from PESSOAJURIDICA when there is no CPF. The subquery picks just one type row
            // per partner: the highest IDPARCEIROTIPOPARCEIRO whose validity covers CURRENT_DATE,
            // with an open end date allowed. The WHERE on PTP.IDTIPOPARCEIRO then drops partners
            // with no current type. For example, with current rows 7 (type 3) and 9 (type 5), the
            // partner is returned only when the search is for type 5.
            return Select<Parceiro>(@"SELECT -1 AS IDUSUARIOPARCEIRO,
                                          P.IDPARCEIRO, 
                                          P.CODIGO, 
                                          P.NOME, 
                                          P.ATIVO, 
                                          P.DESCRICAO, 
                                          COALESCE(PF.CPF, PJ.CGC) AS CPFCNPJ,
                                          P.TIPOPESSOA,
                                          P.DATAULTIMAATUALIZACAO, 
                                          P.TIPOPESSOA, 
                                          P.HOMEPAGE, 
                                          P.EMAIL, 
                                          P.DATACADASTRO, 
                                          P.OBSERVACAO, 
                                          P.IDGRUPOEMPRESARIAL, 
                                          P.IMAGEM,
                                          PTP.idtipoparceiro
                                     FROM PARCEIRO P
                                            LEFT JOIN PESSOAFISICA PF ON PF.IDPESSOAFISICA = P.IDPARCEIRO 
                                            LEFT JOIN PESSOAJURIDICA PJ ON PJ.IDPESSOAJURIDICA = P.IDPARCEIRO
	                                        LEFT JOIN PARCEIROTIPOPARCEIRO PTP ON P.IDPARCEIRO = PTP.IDPARCEIRO
	                                                AND PTP.IDPARCEIROTIPOPARCEIRO IN (SELECT PTP.IDPARCEIROTIPOPARCEIRO
	                                                                                    FROM PARCEIROTIPOPARCEIRO PTP
	                                                                                    WHERE PTP.DATAINICIOVIGENCIA <= CURRENT_DATE 
	                                                                                        AND (PTP.DATAFIMVIGENCIA >= CURRENT_DATE OR PTP.DATAFIMVIGENCIA IS NULL)
	                                                                                        AND PTP.IDPARCEIRO = P.IDPARCEIRO
	                                                                                    ORDER BY PTP.IDPARCEIROTIPOPARCEIRO DESC 
	                                                                                    LIMIT 1)
	                                        LEFT JOIN TIPOPARCEIRO TP ON TP.IDTIPOPARCEIRO = PTP.IDTIPOPARCEIRO 
	                                                                AND (TP.ATIVO = 1 OR TP.ATIVO IS NULL)
	                                    WHERE PTP.IDTIPOPARCEIRO = ?
                                        ORDER BY P.NOME", new object[] { IDTipoParceiro }, "");

        }

        /// <summary>
        /// Método responsável por retornar a lista de parceiro imagem do parceiro. Além de setar os dados do parceiro imagem e categoria do documento.
        /// </summary>
        /// <param name="IDParceiro">identificador do parceiro</param>
        /// <returns>Lista de ParceiroImagem.</returns>
        public List<ParceiroImagem> GetParceiroImagem(long IDParceiro)
        {
            // Returns every image row of the partner together with its document category. The
            // inner join keeps only images whose partner row exists. The left join keeps images
            // without a category, with CATEGORIADOCUMENTOS then null. There is no ORDER BY, so the
            // order of the rows is whatever the database returns.
            return Select<ParceiroImagem>(@"SELECT 
                                    PI.IDPARCEIROIMAGEM AS IDPARCEIROIMAGEM,
                                    PI.IDPARCEIRO AS IDPARCEIRO,
                                    PI.IMAGEM AS IMAGEM,
                                    PI.IMAGEMNOME AS IMAGEMNOME,
                                    PI.OBSERVACAO AS OBSERVACAO,
                                    PI.DATAMODIFICACAO AS DATAMODIFICACAO,
                                    PI.IDCATEGORIADOCUMENTOS AS IDCATEGORIADOCUMENTOS,
                                    CD.DESCRICAO AS CATEGORIADOCUMENTOS,
                                    PI.VALIDADE
                                FROM PARCEIROIMAGEM PI
                                INNER JOIN PARCEIRO P ON P.IDPARCEIRO = PI.IDPARCEIRO
                                LEFT JOIN CATEGORIADOCUMENTOS CD ON CD.IDCATEGORIADOCUMENTOS = PI.IDCATEGORIADOCUMENTOS 
                                    WHERE PI.IDPARCEIRO = ? ", new object[] { IDParceiro }, "");
        }

        #endregion
    }
}
