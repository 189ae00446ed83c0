/*
 * Saves opportunities and their product and competitor rows with positional-parameter SQL, and
 * writes history entries next to most changes. SalvarAsync checks the opportunity's foreign keys
 * and then takes one of two paths. On insert it takes a new key, writes the row, and saves its
 * products and machines through the product and machine save methods. On update it reloads the
 * stored row before writing, so old and new values can be compared for history. The
 * venda-direta-fábrica configurator lookups and the latest-history query decide whether a
 * venda-direta history entry is produced. Delete methods remove by primary key and succeed only
 * when exactly one row is affected, or pass child deletes to RemoverFilhos.
 */
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.domain;
using System;
using com.pelnedex.crm.domain.oportunidade;
using com.pelnedex.crm.domain.usuario;
using com.pelnedex.crm.contracts.oportunidade;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.utils.enuns;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.seletores;
using System.Threading.Tasks;
using CRM_Mobile.Domain;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.oportunidade;
using com.pelnedex.crm.domain.empresa;

namespace com.pelnedex.crm.arquitetura.repository.oportunidade
{
    public partial class OportunidadeRepository : Repository<Oportunidade>, IOportunidadeRepository
    {

        /// <summary>
        /// Inserts or updates one product line of an opportunity, depending on operacao, and
        /// returns true when the database call reports a nonzero count. A history entry for the
        /// opportunity is written only on success. Any operation other than Add or Update returns
        /// false without touching the database.
        /// </summary>
        public bool SalvarProdutoOportunidade(Oportunidade_Produto produto, DCTipoOperacao operacao)
        {
            // A price table id of 0 is stored as NULL rather than 0, so the column holds either a
            // real table id or nothing. For example, IDTabelaDePreco 0 becomes null, while 15
            // stays 15.
            long? idTabelaDePreco = produto.IDTabelaDePreco == 0 ? (long?)null : produto.IDTabelaDePreco;

            switch (operacao)
            {
                case DCTipoOperacao.Add:
                    {
                        // The new primary key is taken from DralaTra.getInstance().getNextID
                        // before the insert runs, and it is kept in parms[0] so it can be copied
                        // back to the product afterwards. The order of the values must match the
                        // column list of the INSERT.
                        List<object> parms = new List<object>()
                                                       {
                                                            DralaTra.getInstance().getNextID("OPORTUNIDADE_PRODUTO"),
                                                            produto.IDOportunidade,
                                                            produto.IDProduto,
                                                            produto.Valor,
                                                            produto.Quantidade,
                                                            idTabelaDePreco
                                                       };
                        // Insert returns an int that the code treats as the number of affected
                        // rows, so 0 means the row was not written.
                        int retornoInsert = Insert(@"INSERT 
                                                   INTO OPORTUNIDADE_PRODUTO (IDOPORTUNIDADE_PRODUTO, IDOPORTUNIDADE, IDPRODUTO, VALOR, QUANTIDADE, IDTABELADEPRECO)
                                                 VALUES (?, ?, ?, ?, ?, ?)", parms.ToArray());
                        // The product history has an empty previous value and the product name as
                        // the new value. The count returned by Insert is passed along as the last
                        // argument.
                        if (retornoInsert != 0)
                            InsertHistorico(produto.IDOportunidade, TipoOperacaoOportunidade.Inclusao_Produto, String.Empty, produto.NomeProduto, retornoInsert);

                        // The generated key is written back to the caller's object even when
                        // retornoInsert is 0. A null slot would convert to 0.
                        produto.IDOportunidade_Produto = Convert.ToInt64(parms[0] ?? 0);
                        return retornoInsert != 0;
                    }

                case DCTipoOperacao.Update:
                    {
                        // The stored row is read before the update so that the history can record
                        // the product name it had before the change.
                        Oportunidade_Produto op_Produto_Antigo = this.GetProdutoOportunidade(produto.IDOportunidade_Produto);

                        // The values follow the SET clauses in order, and the row key comes last
                        // for the WHERE clause.
                        List<object> parms = new List<object>()
                                                       {
                                                            produto.IDProduto,
                                                            produto.Valor,
                                                            produto.Quantidade,
                                                            idTabelaDePreco,
                                                            produto.IDOportunidade_Produto
                                                       };
                        // The UPDATE also runs through Insert, and its nonzero return is read as
                        // success in the same way as in the Add branch.
                        int retornoAlt = Insert(@"UPDATE OPORTUNIDADE_PRODUTO
                                                    SET IDPRODUTO = ?, 
                                                        VALOR = ?, 
                                                        QUANTIDADE = ?,  
                                                        IDTABELADEPRECO = ?                                  	    
                                                  WHERE IDOPORTUNIDADE_PRODUTO = ?", parms.ToArray());

                        // If the previous row was not found, the history records an empty string
                        // as the old name.
                        if (retornoAlt != 0)
                            InsertHistorico(produto.IDOportunidade, TipoOperacaoOportunidade.Alteracao_Produto, op_Produto_Antigo?.NomeProduto ?? String.Empty, produto.NomeProduto, retornoAlt);

                        return retornoAlt != 0;
                    }
                default: return false;
            }
        }

        /// <summary>
        /// Inserts or updates a competitor offer linked to a product line. Success is a nonzero
        /// return from Insert, and unlike product saves no history entry is written.
        /// </summary>
        public bool SalvarOportunidadeProdutoConcorrente(Oportunidade_Concorrente concorrente, DCTipoOperacao operacao)
        {
            switch (operacao)
            {
                case DCTipoOperacao.Add:
                    {
                        // The key comes from getNextID with the competitor table name. The values
                        // match the six columns of the INSERT in order.
                        List<object> parms = new List<object>()
                                                       {
                                                            DralaTra.getInstance().getNextID("OPORTUNIDADE_CONCORRENTE"),
                                                            concorrente.Observacao,
                                                            concorrente.valorunitario,
                                                            concorrente.IDEmpresaConcorrente,
                                                            concorrente.IDOportunidade_Produto,
                                                            concorrente.IDProduto
                                                       };
                        return Insert(@"INSERT INTO OPORTUNIDADE_CONCORRENTE (IDOPORTUNIDADE_CONCORRENTE,  
                                                                                       OBSERVACAO,  
                                                                                       VALORUNITARIO,  
                                                                                       IDEMPRESACONCORRENTE,  
                                                                                       IDOPORTUNIDADE_PRODUTO, 
                                                                                       IDPRODUTO)
                                                 VALUES (?, ?, ?, ?, ?, ?)", parms.ToArray()) != 0;
                    }

                case DCTipoOperacao.Update:
                    {
                        // An update can move the competitor to a different product line or
                        // product, because IDOPORTUNIDADE_PRODUTO and IDPRODUTO are both
                        // rewritten. The row key comes last for the WHERE clause.
                        List<object> parms = new List<object>()
                                                       {
                                                            concorrente.Observacao,
                                                            concorrente.valorunitario,
                                                            concorrente.IDEmpresaConcorrente,
                                                            concorrente.IDOportunidade_Produto,
                                                            concorrente.IDProduto,
                                                            concorrente.IDOportunidade_Concorrente
                                                       };
                        return Insert(@"UPDATE OPORTUNIDADE_CONCORRENTE
                                                    SET OBSERVACAO = ?,
                                                        VALORUNITARIO = ?,
                                                        IDEMPRESACONCORRENTE = ?,
                                                        IDOPORTUNIDADE_PRODUTO = ?,
                                                        IDPRODUTO = ?
                                                  WHERE IDOPORTUNIDADE_CONCORRENTE = ?", parms.ToArray()) != 0;
                    }
                // Operations other than Add and Update report failure without running any SQL.
                default: return false;
            }
        }

        /// <summary>
        /// Removes one product line and, on success, records an Exclusao_Produto history entry with
        /// the product name as the old value and an empty new value.
        /// </summary>
        public bool RemoverProdutoOportunidade(Oportunidade_Produto produto)
        {
            // The parent opportunity's VALOR is set to 0 first, as a separate statement whose
            // result is not checked. This happens whether or not the delete that follows succeeds.
            this.Insert("UPDATE OPORTUNIDADE SET VALOR = ? WHERE IDOPORTUNIDADE = ?", new object[] { 0, produto.IDOportunidade });

            // Success requires exactly one deleted row, so a missing key returns false and no
            // history entry is written.
            var result = this.Execute(@"DELETE FROM OPORTUNIDADE_PRODUTO WHERE IDOPORTUNIDADE_PRODUTO = ?", produto.IDOportunidade_Produto) == 1;
            if (result)
                InsertHistorico(produto.IDOportunidade, TipoOperacaoOportunidade.Exclusao_Produto, produto.NomeProduto, String.Empty);

            return result;
        }

        /// <summary>
        /// Passes the product table, its opportunity foreign-key column and the parent id to
        /// RemoverFilhos, and returns that method's result.
        /// </summary>
        public bool RemoverProdutosDaOportunidade(long IDOportunidade)
        {
            return this.RemoverFilhos("OPORTUNIDADE_PRODUTO", "IDOPORTUNIDADE", IDOportunidade);
        }

        /// <summary>
        /// Deletes a single competitor row by its key and succeeds only when exactly one row was
        /// removed. No history entry is written.
        /// </summary>
        public bool RemoverOportunidadeProdutoConcorrente(Oportunidade_Concorrente concorrente)
        {
            return this.Execute(@"DELETE FROM OPORTUNIDADE_CONCORRENTE WHERE IDOPORTUNIDADE_CONCORRENTE = ?", concorrente.IDOportunidade_Concorrente) == 1;
        }

        /// <summary>
        /// Removes competitor rows through RemoverFilhos by their product-line foreign key.
        /// </summary>
        public bool RemoverOportunidadeConcorrentesDoProduto(long IDOportunidade_Produto)
        {
            return this.RemoverFilhos("OPORTUNIDADE_CONCORRENTE", "IDOPORTUNIDADE_PRODUTO", IDOportunidade_Produto);
        }

        /// <summary>
        /// Deletes only the opportunity row itself and returns true when exactly one row was
        /// removed. Product and competitor rows are not touched here.
        /// </summary>
        public bool RemoverOportunidade(long IDOportunidade)
        {
            return this.Execute(@"DELETE FROM OPORTUNIDADE WHERE IDOPORTUNIDADE = ?", IDOportunidade) == 1;

        }

        /// <summary>
        /// Returns every non-closing reason row, including inactive ones, because there is no WHERE
        /// clause.
        /// </summary>
        public async Task<List<MotivoNaoFechamento>> GetMotivosNaoFechamentoAsync()
        {
            return await this.SelectAsync<MotivoNaoFechamento>(@"SELECT IDOPORTUNIDADE_MOTIVO,
                                                                   DESCRICAO,
                                                                   PESO,
                                                                   COMUNICA_SUPERIOR,
                                                                   COMUNICA_CRIADOR
                                                              FROM OPORTUNIDADE_MOTIVO");

        }

        /// <summary>
        /// Builds the reasons available to one user. The first half of the UNION returns active
        /// reasons linked to a business area the user belongs to, where today falls inside the
        /// link's validity window. The second half adds active reasons that have no area link at
        /// all. UNION also removes rows that appear in both halves.
        /// </summary>
        public async Task<List<MotivoNaoFechamento>> GetMotivosNaoFechamentoByUsuarioAsync(long IDUsuario)
        {
            // A NULL DATAFIMVIGENCIA is replaced by CURRENT_DATE, so an open-ended link counts as
            // valid from DATAINICIOVIGENCIA onward. For example, a link starting yesterday with no
            // end date matches today. The user id is placed directly into the SQL text instead of
            // being passed as a parameter.
            return await this.SelectAsync<MotivoNaoFechamento>(
                    $@"SELECT DISTINCT OM.IDOPORTUNIDADE_MOTIVO,OM.DESCRICAO,OM.PESO,OM.COMUNICA_SUPERIOR,OM.COMUNICA_CRIADOR FROM OPORTUNIDADE_MOTIVO OM
	                                                            INNER  JOIN OPORTUNIDADEMOTIVOAREADENEGOCIO AN ON OM.IDOPORTUNIDADE_MOTIVO = AN.IDOPORTUNIDADEMOTIVO
	                                                            INNER JOIN USUARIOAREADENEGOCIO UAN ON AN.IDAREADENEGOCIO = UAN.IDAREADENEGOCIO AND UAN.IDUSUARIO = {IDUsuario} 
	                                                            WHERE DATE(CURRENT_DATE) BETWEEN DATE(AN.DATAINICIOVIGENCIA) AND DATE(COALESCE(AN.DATAFIMVIGENCIA,CURRENT_DATE))
                                                                AND OM.ATIVO = 1
                                                                UNION
                                                            SELECT DISTINCT OM.IDOPORTUNIDADE_MOTIVO,OM.DESCRICAO,OM.PESO,OM.COMUNICA_SUPERIOR,OM.COMUNICA_CRIADOR FROM OPORTUNIDADE_MOTIVO OM
	                                                            LEFT  JOIN OPORTUNIDADEMOTIVOAREADENEGOCIO AN ON OM.IDOPORTUNIDADE_MOTIVO = AN.IDOPORTUNIDADEMOTIVO
	                                                            WHERE AN.IDOPORTUNIDADEMOTIVOAREADENEGOCIO IS NULL
                                                                AND OM.ATIVO = 1");
        }

        /// <remarks>
        /// ID Atenção
        /// Favor enviar a Operação para o parâmetro "operacao"
        ///  A = Add (Inserir Nova oportunidade)
        ///  U = Update (Atualizar oportunidade existente)
        /// </remarks>
        public async Task<long> SalvarAsync(Oportunidade oportunidade, DCTipoOperacao operacao)
        {
            // All checks run before any database access. Nullable ids (contact, reason, status)
            // are rejected only when present and equal to 0, so null passes. The required ids are
            // rejected when 0. Each failure throws a plain Exception with a message.
            if (oportunidade.IDContato != null && oportunidade.IDContato == 0) throw new Exception("Contato inválido!");

            if (oportunidade.IDLocal == 0) throw new Exception("Local inválido!");
            if (oportunidade.IDParceiro == 0) throw new Exception("Parceiro inválido!");
            if (oportunidade.IDOportunidade_Funil_Etapa == 0) throw new Exception("Etapa inválida!");
            if (oportunidade.IDUsuario == 0) throw new Exception("Usuário inválido!");
            if (oportunidade.IDOportunidade_Motivo != null && oportunidade.IDOportunidade_Motivo == 0) throw new Exception("Motivo inválido!");
            if (oportunidade.IDOportunidade_Tipo_Status != null && oportunidade.IDOportunidade_Tipo_Status == 0) throw new Exception("Situação inválida!");

            // Add returns the new key, Update returns the existing key, and both return 0 on
            // failure. Any other operation returns 0.
            switch (operacao)
            {
                case DCTipoOperacao.Add:
                    {
                        // The key is fetched once up front, so the opportunity row, its history
                        // entries and every child product and machine share the same id.
                        long idOportunidade = DralaTra.getInstance().getNextID("OPORTUNIDADE");
                        // The order of these 31 values must match the INSERT column list exactly.
                        // DATAHORA comes from Contexto.Instance.DataHoraAtual, and IDFILIAL comes
                        // from MobileContext.Instance.getIdFilial() rather than from the
                        // opportunity.
                        List<object> parms = new List<object>()
                                                       {
                                                            idOportunidade,
                                                            oportunidade.IDParceiro,
                                                            oportunidade.IDContato,
                                                            oportunidade.IDOportunidade_Funil_Etapa,
                                                            oportunidade.Descricao,
                                                            oportunidade.Valor,
                                                            Contexto.Instance.DataHoraAtual,
                                                            oportunidade.DataFechamentoEsperada,
                                                            oportunidade.Situacao,
                                                            oportunidade.IDUsuario,
                                                            oportunidade.ProbabilidadeDeFechamento,
                                                            oportunidade.IDLocal,
                                                            oportunidade.DataPrevisaoFaturamento,
                                                            oportunidade.IDOportunidade_Tipo_Status,
                                                            oportunidade.DataTipoStatus,
                                                            MobileContext.Instance.getIdFilial(),
                                                            oportunidade.IDTipoOrigemClienteOportunidade,
                                                            oportunidade.Moeda,
                                                            oportunidade.Cambio,
                                                            oportunidade.Codigo,
                                                            oportunidade.TipoDeMaquina,
                                                            oportunidade.DataOportunidadeGanha,
                                                            oportunidade.DataOportunidadePerdida,
                                                            oportunidade.IDOportunidadeTermometro,
                                                            oportunidade.VendaDiretaFabrica,
                                                            oportunidade.IDOportunidade_Motivo,
                                                            oportunidade.DescricaoMotivoNaoFechamento,
                                                            oportunidade.IDMotivoCompraObjecao,
                                                            oportunidade.IDRevenda,
                                                            oportunidade.TelefoneVendedorRevenda,
                                                            oportunidade.VendedorRevenda
                                                       };

                        var retornoInsert = Insert(@"INSERT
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
                                                                      DATAPREVISAODEFATURAMENTO,
                                                                      IDOPORTUNIDADE_TIPO_STATUS,
                                                                      DATAOPORTUNIDADE_TIPO_STATUS,
                                                                      IDFILIAL,
                                                                      IDTIPOORIGEMCLIENTEOPORTUNIDADE,
                                                                      MOEDA,
                                                                      CAMBIO,
                                                                      CODIGO,
                                                                      TIPODEMAQUINA,
                                                                      DATAOPORTUNIDADEGANHA,
                                                                      DATAOPORTUNIDADEPERDIDA,
                                                                      IDOPORTUNIDADETERMOMETRO,
                                                                      VENDADIRETAFABRICA,
                                                                      IDOPORTUNIDADE_MOTIVO,
                                                                      DESCRICAOMOTIVONAOFECHAMENTO,
                                                                      IDMOTIVOCOMPRAOBJECAO,
                                                                      IDREVENDA,
                                                                      TELEFONEVENDEDORREVENDA,
                                                                      VENDEDORREVENDA)
                                                 VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)", parms.ToArray());

                        // History entries and child rows are written only when exactly one row was
                        // inserted. The return value below only checks for nonzero.
                        if (retornoInsert == 1)
                        {
                            // The creation history has an empty previous value and the description
                            // as the new value.
                            InsertHistorico(idOportunidade, TipoOperacaoOportunidade.Inclusao, "", oportunidade.Descricao);

                            // If the funnel has a venda-direta configuration, the history entry is
                            // written only when the funnel-and-stage pair is also configured. If
                            // the funnel has none, the entry is written anyway in the else branch.
                            if (await this.GetConfiguradorGestaoOportunidadesNomenclaturaVendaDiretaFabricaPorIDFunil(oportunidade.IDOportunidade_Funil) != null)
                            {
                                if (await this.GetConfiguradorGestaoOportunidadesNomenclaturaVendaDiretaFabricaPorIDFunilEEtapaAsync(oportunidade.IDOportunidade_Funil, oportunidade.IDOportunidade_Funil_Etapa) != null)
                                {
                                    // The option whose selector id equals VendaDiretaFabrica (null
                                    // treated as 0) supplies the text. If no option matches, an
                                    // empty string is recorded.
                                    string descricaoVendaDiretaFabricaAtual = SeletorRepository.OpcoesVendaDiretaFabrica().Where(x => x.idVendaDiretaFacricaSeletor == (oportunidade?.VendaDiretaFabrica ?? 0)).FirstOrDefault()?.descricao ?? "";
                                    InsertHistorico(idOportunidade, TipoOperacaoOportunidade.AlteracaoVendaDiretaFabrica, "", descricaoVendaDiretaFabricaAtual);
                                }
                            }
                            else
                            {
                                string descricaoVendaDiretaFabricaAtual = SeletorRepository.OpcoesVendaDiretaFabrica().Where(x => x.idVendaDiretaFacricaSeletor == (oportunidade?.VendaDiretaFabrica ?? 0)).FirstOrDefault()?.descricao ?? "";
                                InsertHistorico(idOportunidade, TipoOperacaoOportunidade.AlteracaoVendaDiretaFabrica, "", descricaoVendaDiretaFabricaAtual);
                            }

                            // Each child is tied to the new key before it is saved. The return
                            // values of the child saves are ignored, so a failed child does not
                            // change the result.
                            if (oportunidade.Produtos != null)
                            {
                                foreach (var produto in oportunidade.Produtos)
                                {
                                    // The id is overwritten on the caller's object, so after the
                                    // call the products point at the new opportunity.
                                    produto.IDOportunidade = idOportunidade;
                                    this.SalvarProdutoOportunidade(produto, DCTipoOperacao.Add);
                                }
                            }
                            if (oportunidade.Maquinas != null)
                            {
                                foreach (var maquina in oportunidade.Maquinas)
                                {
                                    maquina.IDOportunidade = idOportunidade;
                                    this.SalvarMaquinaOportunidade(maquina, DCTipoOperacao.Add);
                                }
                            }
                        }
                        // The Add branch returns the new key if Insert reported any nonzero count,
                        // and 0 otherwise.
                        return retornoInsert != 0 ? idOportunidade : 0;
                    }
                case DCTipoOperacao.Update:
                    {
                        // The stored opportunity is loaded before the UPDATE runs, so
                        // oportunidadeEntity keeps the old values that the history comparison
                        // needs. It is null when no row exists for the id.
                        List<Oportunidade> oportunidadesEntity = await this.GetOportunidadesSync(idOportunidade: oportunidade.IDOportunidade);
                        Oportunidade oportunidadeEntity = oportunidadesEntity.FirstOrDefault();

                        // The values follow the SET clauses in order, and IDOportunidade is added
                        // last for the WHERE clause. DATAHORA is not part of the update, so the
                        // creation timestamp is kept.
                        var parms = new List<object>();
                        parms.Add(oportunidade.IDParceiro);
                        parms.Add(oportunidade.IDContato);
                        parms.Add(oportunidade.IDOportunidade_Funil_Etapa);
                        parms.Add(oportunidade.Descricao);
                        parms.Add(oportunidade.Valor);
                        parms.Add(oportunidade.DataFechamentoEsperada);
                        parms.Add(oportunidade.Situacao);
                        parms.Add(oportunidade.IDUsuario);
                        parms.Add(oportunidade.ProbabilidadeDeFechamento);
                        parms.Add(oportunidade.IDLocal);
                        parms.Add(oportunidade.DataPrevisaoFaturamento);
                        parms.Add(oportunidade.IDOportunidade_Tipo_Status);
                        parms.Add(oportunidade.DataTipoStatus);
                        // IDFILIAL is rewritten from the current mobile context on every update.
                        parms.Add(MobileContext.Instance.getIdFilial());
                        parms.Add(oportunidade.IDTipoOrigemClienteOportunidade);
                        parms.Add(oportunidade.Moeda);
                        parms.Add(oportunidade.Cambio);
                        parms.Add(oportunidade.Codigo);
                        parms.Add(oportunidade.TipoDeMaquina);
                        parms.Add(oportunidade.DataOportunidadeGanha);
                        parms.Add(oportunidade.DataOportunidadePerdida);
                        parms.Add(oportunidade.IDOportunidadeTermometro);
                        parms.Add(oportunidade.VendaDiretaFabrica);
                        parms.Add(oportunidade.IDOportunidade_Motivo);
                        parms.Add(oportunidade.DescricaoMotivoNaoFechamento);
                        parms.Add(oportunidade.IDMotivoCompraObjecao);
                        parms.Add(oportunidade.IDRevenda);
                        parms.Add(oportunidade.TelefoneVendedorRevenda);
                        parms.Add(oportunidade.VendedorRevenda);
                        parms.Add(oportunidade.IDOportunidade);

                        // Execute returns the number of affected rows, and later steps run only
                        // when it equals 1.
                        var retornoUpdate = this.Execute(@"UPDATE OPORTUNIDADE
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
                                                         DATAPREVISAODEFATURAMENTO = ?,
                                                         IDOPORTUNIDADE_TIPO_STATUS = ?,
                                                         DATAOPORTUNIDADE_TIPO_STATUS = ?,
                                                         IDFILIAL = ?,
                                                         IDTIPOORIGEMCLIENTEOPORTUNIDADE = ?,
                                                         MOEDA = ?,
                                                         CAMBIO = ?,
                                                         CODIGO = ?,
                                                         TIPODEMAQUINA = ?,                                                         
                                                         DATAOPORTUNIDADEGANHA = ?,
                                                         DATAOPORTUNIDADEPERDIDA = ?,
                                                         IDOPORTUNIDADETERMOMETRO = ?,
                                                         VENDADIRETAFABRICA = ?,
                                                         IDOPORTUNIDADE_MOTIVO = ?,
                                                         DESCRICAOMOTIVONAOFECHAMENTO = ?,
                                                         IDMOTIVOCOMPRAOBJECAO = ?,
                                                         IDREVENDA = ?,
                                                         TELEFONEVENDEDORREVENDA = ?,
                                                         VENDEDORREVENDA = ?
                                                   WHERE IDOPORTUNIDADE = ?", parms.ToArray());


                        if (retornoUpdate == 1)
                        {
                            // This flag becomes true only when all of these hold: the old row
                            // exists, VendaDiretaFabrica did not change, the funnel stage did
                            // change, the funnel and the funnel-and-stage pair both have a
                            // configuration, and the latest venda-direta history is either missing
                            // or has differing previous and current values.
                            bool geraHistoricoParaVendaDireta = false;
                            if (oportunidadeEntity != null && oportunidade != null)
                            {
                                // Equals compares the stored and incoming VendaDiretaFabrica
                                // values. If the value itself changed, the flag stays false here.
                                if (oportunidadeEntity.VendaDiretaFabrica.Equals(oportunidade.VendaDiretaFabrica))
                                {
                                    // A move to another funnel stage is what can cause a
                                    // venda-direta entry to be produced even though the value did
                                    // not change.
                                    if (oportunidadeEntity.IDOportunidade_Funil_Etapa != oportunidade.IDOportunidade_Funil_Etapa)
                                    {
                                        if (await this.GetConfiguradorGestaoOportunidadesNomenclaturaVendaDiretaFabricaPorIDFunil(oportunidade.IDOportunidade_Funil) != null)
                                        {
                                            if (await this.GetConfiguradorGestaoOportunidadesNomenclaturaVendaDiretaFabricaPorIDFunilEEtapaAsync(oportunidade.IDOportunidade_Funil, oportunidade.IDOportunidade_Funil_Etapa) != null)
                                            {
                                                // Fetches the most recent history row of type
                                                // AlteracaoVendaDiretaFabrica for this opportunity.
                                                // The enum value is converted to the numeric type
                                                // the query expects.
                                                var oportunidadeHistorico = await this.GetOportunidadeHistoricoAsync(oportunidade.IDOportunidade,
                                                                                Convert.ToInt64(TipoOperacaoOportunidade.AlteracaoVendaDiretaFabrica));
                                                // With no earlier venda-direta history, the flag is
                                                // set so that an entry can be created for this
                                                // opportunity.
                                                if(oportunidadeHistorico == null)
                                                {
                                                    geraHistoricoParaVendaDireta = true;
                                                }
                                                else if(oportunidadeHistorico.valor_anterior != oportunidadeHistorico.valor_atual)
                                                {
                                                    geraHistoricoParaVendaDireta = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            
                            // Receives the old row (possibly null), the new values and the flag,
                            // and is responsible for writing the update history.
                            this.GeraHistoricoAlteracao(oportunidade.IDOportunidade, oportunidadeEntity, oportunidade, geraHistoricoParaVendaDireta);
                        }
                        // Update returns the caller's id only when exactly one row was changed,
                        // and 0 otherwise.
                        return retornoUpdate == 1 ? oportunidade.IDOportunidade : 0;
                    }
                default: return 0;
            }
        }

        /// <summary>
        /// Returns the first venda-direta configurator row displayed for the given funnel, or null
        /// when the funnel has none. SalvarAsync uses a null result to mean the funnel is not
        /// configured.
        /// </summary>
        public async Task<ConfiguradorGestaoOportunidadesVendaDiretaFabrica> GetConfiguradorGestaoOportunidadesNomenclaturaVendaDiretaFabricaPorIDFunil(long IDFunil)
        {
            // The funnel id is placed directly into the SQL, and FirstOrDefault keeps only the
            // first row returned.
            return (await this.SelectAsync<ConfiguradorGestaoOportunidadesVendaDiretaFabrica>(
                $@"SELECT CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESVENDADIRETAFABRICA,
                                CGDF.NOMENCLATURA
                                FROM
                                    CONFIGURADORGESTAOOPORTUNIDADESVENDADIRETAFABRICA CGDF
                                INNER JOIN CONFIGURADORGESTAOOPORTUNIDADESVENDADIRETAFABRICAEXIBICAO CGDFE ON CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESVENDADIRETAFABRICA = CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESVENDADIRETAFABRICA
                                INNER JOIN OPORTUNIDADE_FUNIL F ON F.IDOPORTUNIDADE_FUNIL = CGDFE.IDOPORTUNIDADE_FUNIL
                                WHERE CGDFE.IDOPORTUNIDADE_FUNIL = {IDFunil}")).FirstOrDefault();

        }

        /// <summary>
        /// Same lookup as the funnel-only version, with a further filter on the funnel stage. A
        /// non-null result means venda-direta applies to that specific stage.
        /// </summary>
        async Task<ConfiguradorGestaoOportunidadesVendaDiretaFabrica>GetConfiguradorGestaoOportunidadesNomenclaturaVendaDiretaFabricaPorIDFunilEEtapaAsync(long IDFunil, long IDEtapa)
        {
            // The extra join on OPORTUNIDADE_FUNIL_ETAPA and the IDEtapa condition narrow the
            // display rows to the given stage.
            return (await this.SelectAsync<ConfiguradorGestaoOportunidadesVendaDiretaFabrica>(
                $@"SELECT CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESVENDADIRETAFABRICA,
                                CGDF.NOMENCLATURA
                                FROM
                                    CONFIGURADORGESTAOOPORTUNIDADESVENDADIRETAFABRICA CGDF
                                INNER JOIN CONFIGURADORGESTAOOPORTUNIDADESVENDADIRETAFABRICAEXIBICAO CGDFE ON CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESVENDADIRETAFABRICA = CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESVENDADIRETAFABRICA
                                INNER JOIN OPORTUNIDADE_FUNIL F ON F.IDOPORTUNIDADE_FUNIL = CGDFE.IDOPORTUNIDADE_FUNIL
                                INNER JOIN OPORTUNIDADE_FUNIL_ETAPA FE ON FE.IDOPORTUNIDADE_FUNIL_ETAPA = CGDFE.IDOPORTUNIDADE_FUNIL_ETAPA
                                WHERE CGDFE.IDOPORTUNIDADE_FUNIL = {IDFunil}
                                AND CGDFE.IDOPORTUNIDADE_FUNIL_ETAPA = {IDEtapa}")).FirstOrDefault();

        }

        /// <summary>
        /// Returns the history row of the given operation type with the highest id for the
        /// opportunity, or null when there is none.
        /// </summary>
        async Task<OportunidadeHistorico> GetOportunidadeHistoricoAsync(long IDOportunidade, long TipoOperacao)
        {
            // Sorting by IDOPORTUNIDADE_HISTORICO descending before FirstOrDefault picks the
            // highest-id entry. Only the key and the previous and current values are read, which
            // is all the venda-direta comparison needs.
            return (await this.SelectAsync<OportunidadeHistorico>(
                $@"SELECT H.IDOPORTUNIDADE_HISTORICO, H.VALOR_ANTERIOR, H.VALOR_ATUAL
                            FROM OPORTUNIDADE_HISTORICO H
                            WHERE H.IDOPORTUNIDADE = {IDOportunidade}
                            AND H.TIPO_OPERACAO = {TipoOperacao}
                            ORDER BY H.IDOPORTUNIDADE_HISTORICO DESC")).FirstOrDefault();

        }
    }
}
