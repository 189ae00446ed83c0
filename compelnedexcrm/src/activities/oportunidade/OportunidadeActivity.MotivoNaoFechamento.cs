/*
 * Builds the dynamic "reason for not closing" form of an opportunity screen for one closing-reason
 * id. The data items configured for that reason are loaded, and each one except the free-text
 * description becomes a DynamicInputs entry in the shared list
 * _ListaDeCamposDinamicosMotivoNaoFechamento. The description item instead drives the fixed
 * description label and text box and their required flag. The list is rendered through
 * DynamicInputsCore, saved values are optionally reapplied, and form validation is rebuilt. The
 * group, brand and product selectors cascade: they read and clear one another through that shared
 * list by field name, so those names must stay in step.
 */
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.maquina;
using com.pelnedex.crm.com.pelnedex.crm.utils.DynamicInputsCore;
using com.pelnedex.crm.domain.classeproduto;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Exception = System.Exception;
using EditText = Android.Widget.EditText;
using com.pelnedex.crm.arquitetura.repository.estabelecimentoentrega;
using com.pelnedex.crm.domain.estabelecimentoentrega;
using com.pelnedex.crm.arquitetura.repository.classeproduto;

namespace com.pelnedex.crm.activities.oportunidade
{
    public partial class OportunidadeActivity : CRMActivity, View.IOnClickListener
    {
        public async Task GetMotivoNaoFechamento(long IdMotivoFechamento, bool AplicaValores = true)
        {
            // The dialog is shown before the first await and dismissed only in the finally block,
            // so it closes on success and on any exception alike.
            var _progressDialog = new TransparentProgressDialog(this, Resource.Style.ProgressDialogTheme);
            _progressDialog.Show();
            try
            {
                // The list is replaced on every call. The click handlers below read this field
                // rather than a local copy, so at click time they always see the list from the
                // latest call.
                _ListaDeCamposDinamicosMotivoNaoFechamento = new List<DynamicInputs>();
                // The result may be null or empty. Both cases take the else branch further down,
                // which drops any previously generated fields.
                var _listaMotivoCLiente = await _MotivoDadosNaoFechamentoBO.GetListByIDOportunidadeMotivoAsync(IdMotivoFechamento);

                // Both conditions are needed: a null result would throw on Count, and an empty one
                // must fall through to the default description-only layout.
                if (_listaMotivoCLiente != null && _listaMotivoCLiente.Count > 0)
                {
                    // Description items are excluded here because they do not become dynamic
                    // fields; they are handled by the fixed description views after the loop.
                    foreach (var item in _listaMotivoCLiente.Where(x => x.DadoDeNaoFechamento != DadoDeNaoFechamento.Descricao).ToList())
                    {
                        // Starts as null. Only a matched case below assigns an input before it is
                        // added to the list.
                        DynamicInputs DI = null;

                        switch (item.DadoDeNaoFechamento)
                        {
                            case DadoDeNaoFechamento.GRUPO:
                                // The field name "IDGRupo", spelled this way, is the key the brand
                                // and product handlers search for. Renaming it here without
                                // changing those lookups would break the cascade. A null
                                // Nomenclatura falls back to the enum's description text as the
                                // label.
                                DI = new DynamicInputs("IDGRupo", item.Nomenclatura ?? DadoDeNaoFechamento.GRUPO.GetEnumDescription())
                                {
                                    Valor = null,
                                    Type = DynamicInputType.SELETOR,
                                    IsRequired = item.Obrigatorio,
                                    ClickEvent = async (sender, e, input) =>
                                    {
                                        // Loads the group-level product classes with suggestions,
                                        // using RegraMaquina.nivelGrupo as the level and 1 as the
                                        // second argument. The sender is cast to EditText, so this
                                        // handler assumes the selector view is an EditText.
                                        var listaClasseProduto = await DroidUtils.EditTextTask(async () =>
                                            await ClasseProdutoRepository.Instance.GetClassesDeProdutoPorNivelAsync(RegraMaquina.nivelGrupo.Value, 1, comSugestoes: true), (EditText)sender);
                                        abreSeletorPopup(Resource.Layout.spinner_inflater, listaClasseProduto, (View)sender
                                        , (s1, e1) =>
                                        {
                                            // Reads the tapped row from the popup's adapter and
                                            // casts it to ClasseProduto. The value is stored as a
                                            // SeletorClass, so other handlers can read its Id
                                            // uniformly.
                                            var marcaSelecionada = e1.Parent.GetItemAtPosition(e1.Position).Cast<ClasseProduto>();
                                            input.Valor = new SeletorClass()
                                            {
                                                Id = marcaSelecionada.idClasseProduto,
                                                Descricao = marcaSelecionada.descricao
                                            };
                                            input.UpdateInput();
                                            // A new group invalidates any brand or product picked
                                            // under the old one, so both dependent fields are
                                            // emptied and redrawn.
                                            _ListaDeCamposDinamicosMotivoNaoFechamento.Where(x => x.CampoNome == "IDMarca" || x.CampoNome == "IDProduto").ForEach(entry =>
                                            {
                                                entry.Valor = null;
                                                entry.UpdateInput();
                                            });
                                        }, () => DBNull.Value, null, (s1, e1) =>
                                        {
                                            // The second handler passed to abreSeletorPopup blanks
                                            // the group and, for the same reason, its dependent
                                            // brand and product fields.
                                            input.Valor = null;
                                            input.UpdateInput();
                                            _ListaDeCamposDinamicosMotivoNaoFechamento.Where(x => x.CampoNome == "IDMarca" || x.CampoNome == "IDProduto").ForEach(entry =>
                                            {
                                                entry.Valor = null;
                                                entry.UpdateInput();
                                            });
                                        }, null, true);
                                    }
                                };
                                break;
                            case DadoDeNaoFechamento.MARCA:
                                DI = new DynamicInputs("IDMarca", item.Nomenclatura ?? DadoDeNaoFechamento.MARCA.GetEnumDescription())
                                {
                                    Valor = null,
                                    Type = DynamicInputType.SELETOR,
                                    IsRequired = item.Obrigatorio,
                                    ClickEvent = async (sender, e, input) =>
                                    {
                                        // The brand lookup uses First(), which is safe because
                                        // this handler only exists on the IDMarca entry. The group
                                        // lookup uses FirstOrDefault and a null-conditional,
                                        // because the reason may have no group field. In that case
                                        // IDGrupo is null and the brand query is filtered only by
                                        // the current brand.
                                        var IDMarca = ((SeletorClass)_ListaDeCamposDinamicosMotivoNaoFechamento.Where(x => x.CampoNome == "IDMarca").First().Valor)?.Id;
                                        var IDGrupo = ((SeletorClass)_ListaDeCamposDinamicosMotivoNaoFechamento.Where(x => x.CampoNome == "IDGRupo").FirstOrDefault()?.Valor)?.Id;
                                        // Queries brand-level classes, level nivelMarca and second
                                        // argument 2, narrowed by the chosen group and the current
                                        // brand when they are present.
                                        var listaClasseProduto = await DroidUtils.EditTextTask(async () =>
                                            await ClasseProdutoRepository.Instance.GetClassesDeProdutoPorNivelAsync(RegraMaquina.nivelMarca.Value, 2, IDGrupo, IDMarca, comSugestoes: true), (EditText)sender);
                                        abreSeletorPopup(Resource.Layout.spinner_inflater, listaClasseProduto, (View)sender
                                        , async (s1, e1) =>
                                        {
                                            var marcaSelecionada = e1.Parent.GetItemAtPosition(e1.Position).Cast<ClasseProduto>();

                                            // If no group was chosen when the popup opened, the
                                            // group is filled in from the chosen brand. The first
                                            // class returned for that brand is used as the group,
                                            // so the code relies on a non-empty result with the
                                            // group at index 0.
                                            if (!IDGrupo.HasValue)
                                            {
                                                var classes = await RegraMaquina.GetClasseProdutoAsync(marcaSelecionada.idClasseProduto);

                                                // ForEach over a Where lookup does nothing when the
                                                // reason has no group field, so the back-fill is
                                                // skipped silently in that case.
                                                _ListaDeCamposDinamicosMotivoNaoFechamento.Where(x => x.CampoNome == "IDGRupo").ForEach(x =>
                                                {
                                                    x.Valor = new SeletorClass()
                                                    {
                                                        Id = classes[0].idClasseProduto,
                                                        Descricao = classes[0].descricao
                                                    };
                                                    x.UpdateInput();
                                                });
                                            }

                                            input.Valor = new SeletorClass()
                                            {
                                                Id = marcaSelecionada.idClasseProduto,
                                                Descricao = marcaSelecionada.descricao
                                            };
                                            input.UpdateInput();

                                            // Changing the brand invalidates the product only. The
                                            // group stays, because it is either the one that
                                            // narrowed this choice or the one just derived from
                                            // it.
                                            _ListaDeCamposDinamicosMotivoNaoFechamento.Where(x => x.CampoNome == "IDProduto").ForEach(entry =>
                                            {
                                                entry.Valor = null;
                                                entry.UpdateInput();
                                            });
                                        }, () => DBNull.Value, null, (s1, e1) =>
                                        {
                                            input.Valor = null;
                                            input.UpdateInput();
                                            _ListaDeCamposDinamicosMotivoNaoFechamento.Where(x => x.CampoNome == "IDProduto").ForEach(entry =>
                                            {
                                                entry.Valor = null;
                                                entry.UpdateInput();
                                            });
                                        }, null, true);
                                    }
                                };
                                break;
                            case DadoDeNaoFechamento.PRODUTO:
                                DI = new DynamicInputs("IDProduto", item.Nomenclatura ?? DadoDeNaoFechamento.PRODUTO.GetEnumDescription())
                                {
                                    Valor = null,
                                    Type = DynamicInputType.SELETOR,
                                    IsRequired = item.Obrigatorio,
                                    ClickEvent = async (sender, e, input) =>
                                    {
                                        // Defaults for when neither group nor brand is set: a null
                                        // id and level 1. The product query is then not narrowed
                                        // by a class.
                                        long? id = null;
                                        int nivel = 1;
                                        bool GrupoMarcaPossuiValor = false;

                                        // Brand is checked before group, so the narrowest choice
                                        // wins. For example, with group 10 and brand 25 both set,
                                        // id is 25 at level nivelMarca; with only group 10 set, id
                                        // is 10 at level nivelGrupo.
                                        if (_ListaDeCamposDinamicosMotivoNaoFechamento.Where(x => x.CampoNome == "IDMarca").FirstOrDefault()?.Valor != null)
                                        {
                                            id = _ListaDeCamposDinamicosMotivoNaoFechamento.Where(x => x.CampoNome == "IDMarca").First().Valor.Id;
                                            nivel = RegraMaquina.nivelMarca.Value;
                                            GrupoMarcaPossuiValor = true;
                                        }

                                        else if (_ListaDeCamposDinamicosMotivoNaoFechamento.Where(x => x.CampoNome == "IDGRupo").FirstOrDefault()?.Valor != null)
                                        {
                                            // Valor is read through .Id directly. This is only
                                            // reached when the preceding FirstOrDefault check
                                            // found a non-null value for IDGRupo.
                                            id = _ListaDeCamposDinamicosMotivoNaoFechamento.Where(x => x.CampoNome == "IDGRupo").First().Valor.Id;
                                            nivel = RegraMaquina.nivelGrupo.Value;
                                            GrupoMarcaPossuiValor = true;
                                        }

                                        // Loads products for the chosen class and level, passing
                                        // two empty strings as the last two arguments.
                                        var listaProduto = await DroidUtils.EditTextTask(async () =>
                                            await ClasseProdutoRepository.Instance.GetProdutosPorNivelAsync(id, nivel, "", ""), (EditText)sender);
                                        abreSeletorPopup(Resource.Layout.produto_inflater, listaProduto, (View)sender
                                            , async (s1, e1) =>
                                            {
                                                var produtoSelecionado = e1.Parent.GetItemAtPosition(e1.Position).Cast<Produto>();

                                                // Group and brand are only back-filled when neither
                                                // was set before the popup opened, so a choice the
                                                // user already made is never overwritten.
                                                if (!GrupoMarcaPossuiValor)
                                                {
                                                    // Looks up the classes for the chosen product. Index
                                                    // 0 is taken as the group and index 1 as the brand.
                                                    var classes = await RegraMaquina.GetClasseProdutoAsync(null, produtoSelecionado.idProduto);
                                                    // Both entries must be present before either field
                                                    // is filled. A product missing one of the two levels
                                                    // leaves group and brand untouched, but the product
                                                    // itself is still set below.
                                                    if (classes[0] != null && classes[1] != null)
                                                    {
                                                        _ListaDeCamposDinamicosMotivoNaoFechamento.Where(x => x.CampoNome == "IDGRupo").ForEach(x =>
                                                        {
                                                            x.Valor = new SeletorClass()
                                                            {
                                                                Id = classes[0].idClasseProduto,
                                                                Descricao = classes[0].descricao
                                                            };
                                                            x.UpdateInput();
                                                        });
                                                        _ListaDeCamposDinamicosMotivoNaoFechamento.Where(x => x.CampoNome == "IDMarca").ForEach(x =>
                                                        {
                                                            x.Valor = new SeletorClass()
                                                            {
                                                                Id = classes[1].idClasseProduto,
                                                                Descricao = classes[1].descricao
                                                            };
                                                            x.UpdateInput();
                                                        });
                                                    }
                                                }

                                                // The product is stored last, after any back-fill,
                                                // so it is set whether or not the group and brand
                                                // lookups succeeded.
                                                input.Valor = new SeletorClass()
                                                {
                                                    Id = produtoSelecionado.idProduto,
                                                    Descricao = produtoSelecionado.descricao
                                                };
                                                input.UpdateInput();
                                            }, () => DBNull.Value, null, (s1, e1) =>
                                            {
                                                // Clearing the product affects only this field.
                                                // Group and brand keep their values.
                                                input.Valor = null;
                                                input.UpdateInput();
                                            }, null, true);
                                    }
                                };
                                break;
                            case DadoDeNaoFechamento.CONCORRENTE:
                                // Starts with a "No" value whose Id is 0. Choosing a competitor
                                // sets Id to 1 and stores the supplier id and name in the
                                // competitor fields, so Id works as a yes/no flag next to the
                                // chosen supplier.
                                DI = new DynamicInputs("ComprouDaConcorrencia", item.Nomenclatura ?? DadoDeNaoFechamento.CONCORRENTE.GetEnumDescription())
                                {
                                    Valor = new SeletorClass()
                                    {
                                        Id = 0,
                                        Descricao = Drarator.Commom.TZ.TXT_NAO()
                                    },
                                    Type = DynamicInputType.SELETOR,
                                    IsRequired = item.Obrigatorio,
                                    ClickEvent = async (sender, e, input) =>
                                    {
                                        // Loads suppliers with false as the argument and
                                        // materialises the result with ToList before it is wrapped
                                        // below.
                                        var listaConcorrente = await DroidUtils.EditTextTask(async () => (await EstabelecimentoEntregaRepository.Instance.ListarFornecedorEINCExibir(false)).ToList(), (EditText)sender);

                                        // The plain list is wrapped in a Success with a success
                                        // message, which is the shape passed to abreSeletorPopup
                                        // in this branch.
                                        var listaConcorrenteSuccess = new Success<List<EstabelecimentoEntregaRetorno>>() { Data = listaConcorrente, Message = Drarator.Commom.TZ.TXT_SUCESSO() };

                                        abreSeletorPopup(Resource.Layout.consultaatividade_activity_consulta_representante, listaConcorrenteSuccess, (View)sender
                                            , (s1, e1) =>
                                            {
                                                var concorrenteSelecionado = e1.Parent.GetItemAtPosition(e1.Position).Cast<EstabelecimentoEntregaRetorno>();
                                                input.Valor = new SeletorClass()
                                                {
                                                    Id = 1,
                                                    Descricao = concorrenteSelecionado.NomeFornecedor,
                                                    Idconcorrente = concorrenteSelecionado.IDFornecedor,
                                                    Descricaoconcorrente = concorrenteSelecionado.NomeFornecedor
                                                };
                                                input.UpdateInput();
                                            }, () => DBNull.Value, null, (s1, e1) =>
                                            {
                                                // Clearing this field restores the initial "No"
                                                // value with Id 0 instead of null, so the field
                                                // keeps a value after a reset.
                                                input.Valor = new SeletorClass()
                                                {
                                                    Id = 0,
                                                    Descricao = Drarator.Commom.TZ.TXT_NAO()
                                                };
                                                input.UpdateInput();
                                            }, comSugestao: true);
                                    }
                                };
                                break;
                            case DadoDeNaoFechamento.EMPRESACONCORRENTE:
                                // Uses the same supplier list and the same Id 1 convention as the
                                // competitor field, but it starts empty. It also passes null in
                                // place of the reset handler, so there is no handler here that
                                // restores a default.
                                DI = new DynamicInputs("IDEmpresaconcorrente", item.Nomenclatura ?? DadoDeNaoFechamento.EMPRESACONCORRENTE.GetEnumDescription())
                                {
                                    Valor = null,
                                    Type = DynamicInputType.SELETOR,
                                    IsRequired = item.Obrigatorio,
                                    ClickEvent = async (sender, e, input) =>
                                    {
                                        var listaConcorrente = await DroidUtils.EditTextTask(async () => (await EstabelecimentoEntregaRepository.Instance.ListarFornecedorEINCExibir(false)).ToList(), (EditText)sender);

                                        var listaConcorrenteSuccess = new Success<List<EstabelecimentoEntregaRetorno>>() { Data = listaConcorrente, Message = Drarator.Commom.TZ.TXT_SUCESSO() };

                                        abreSeletorPopup(Resource.Layout.consultaatividade_activity_consulta_representante, listaConcorrenteSuccess, (View)sender
                                            , (s1, e1) =>
                                            {
                                                var concorrenteSelecionado = e1.Parent.GetItemAtPosition(e1.Position).Cast<EstabelecimentoEntregaRetorno>();
                                                input.Valor = new SeletorClass()
                                                {
                                                    Id = 1,
                                                    Descricao = concorrenteSelecionado.NomeFornecedor,
                                                    Idconcorrente = concorrenteSelecionado.IDFornecedor,
                                                    Descricaoconcorrente = concorrenteSelecionado.NomeFornecedor
                                                };
                                                input.UpdateInput();
                                            }, null, null, comSugestao: true);
                                    }
                                };
                                break;
                            case DadoDeNaoFechamento.PRECOCONCORRENTE:
                                // A monetary input with no click handler, so it is typed directly
                                // rather than picked from a popup.
                                DI = new DynamicInputs("PrecoConcorrente", item.Nomenclatura ?? DadoDeNaoFechamento.PRECOCONCORRENTE.GetEnumDescription())
                                {
                                    Valor = null,
                                    Type = DynamicInputType.MONETARIO,
                                    IsRequired = item.Obrigatorio,

                                };
                                break;
                            case DadoDeNaoFechamento.INDISPONIBILIDADEDEESTOQUE:
                                // This selector, like the others below that set ClickEvent to
                                // null, has no popup attached in this method.
                                DI = new DynamicInputs("IndisponibilidadeDeEstoque", item.Nomenclatura ?? DadoDeNaoFechamento.INDISPONIBILIDADEDEESTOQUE.GetEnumDescription())
                                {
                                    Valor = null,
                                    Type = DynamicInputType.SELETOR,
                                    IsRequired = item.Obrigatorio,
                                    ClickEvent = null
                                };
                                break;
                            case DadoDeNaoFechamento.ORIGEMDACOMPRA:
                                DI = new DynamicInputs("IDOrigemCompra", item.Nomenclatura ?? DadoDeNaoFechamento.ORIGEMDACOMPRA.GetEnumDescription())
                                {
                                    Valor = null,
                                    Type = DynamicInputType.SELETOR,
                                    IsRequired = item.Obrigatorio,
                                    ClickEvent = null
                                };
                                break;
                            case DadoDeNaoFechamento.ANO:
                                // The year is entered as a number limited to 4 characters, for
                                // example 2024; no range check is applied here.
                                DI = new DynamicInputs("Ano", item.Nomenclatura ?? DadoDeNaoFechamento.ANO.GetEnumDescription())
                                {
                                    Valor = null,
                                    Type = DynamicInputType.NUMBER,
                                    MaxLength = 4,
                                    IsRequired = item.Obrigatorio,
                                    ChangeEvent = null,
                                };
                                break;
                            case DadoDeNaoFechamento.CONDICAODEPAGAMENTODIFERENCIADA:
                                DI = new DynamicInputs("IDDiferencialCondicaoDePagamento", item.Nomenclatura ?? DadoDeNaoFechamento.CONDICAODEPAGAMENTODIFERENCIADA.GetEnumDescription())
                                {
                                    Valor = null,
                                    Type = DynamicInputType.SELETOR,
                                    IsRequired = item.Obrigatorio,
                                    ClickEvent = null,
                                };
                                break;
                            case DadoDeNaoFechamento.MOTIVODESISTENCIA:
                                DI = new DynamicInputs("IDMotivoDesistencia", item.Nomenclatura ?? DadoDeNaoFechamento.MOTIVODESISTENCIA.GetEnumDescription())
                                {
                                    Valor = null,
                                    Type = DynamicInputType.SELETOR,
                                    IsRequired = item.Obrigatorio,
                                    ClickEvent = null,
                                };
                                break;
                            case DadoDeNaoFechamento.PRETENDECOMPRARNOFUTURO:
                                // Starts as "No" with Id 0. Its two children are disabled and
                                // optional, and TempoMes defaults to 1. The code here gives no way
                                // to enable the children, so their state depends on how the inputs
                                // core handles Childs.
                                DI = new DynamicInputs("PretendeComprarNoFuturo", item.Nomenclatura ?? DadoDeNaoFechamento.PRETENDECOMPRARNOFUTURO.GetEnumDescription())
                                {
                                    Valor = new SeletorClass()
                                    {
                                        Id = 0,
                                        Descricao = Drarator.Commom.TZ.TXT_NAO()
                                    },
                                    Type = DynamicInputType.SELETOR,
                                    IsRequired = item.Obrigatorio,
                                    ClickEvent = null,
                                    Childs = new List<DynamicInputs>()
                                    {
                                        new DynamicInputs("TempoMes", Drarator.Commom.TZ.TXT_EMQUANTOTEMPOMESES())
                                        {
                                            // The default of 1 means a month count is already
                                            // present when the child is shown, even if the user
                                            // never types one.
                                            Valor = 1,
                                            IsRequired = false,
                                            Enabled = false,
                                            Type = DynamicInputType.NUMBER,
                                            MaxLength = 4
                                        },
                                        new DynamicInputs("ProgramarAlerta", Drarator.Commom.TZ.TXT_DESEJAPROGRAMARALERTA())
                                        {
                                            Valor = new SeletorClass()
                                            {
                                                Id = 0,
                                                Descricao = Drarator.Commom.TZ.TXT_NAO()
                                            },
                                            Type = DynamicInputType.SELETOR,
                                            IsRequired = false,
                                            Enabled = false,
                                            ClickEvent = null
                                        }
                                    }
                                };
                                break;
                            case DadoDeNaoFechamento.TIPOINSATISFACAO:
                                DI = new DynamicInputs("IDTipoInsatisfacao", item.Nomenclatura ?? DadoDeNaoFechamento.TIPOINSATISFACAO.GetEnumDescription())
                                {
                                    Valor = null,
                                    Type = DynamicInputType.SELETOR,
                                    IsRequired = item.Obrigatorio,
                                    ClickEvent = null,
                                    Childs = new List<DynamicInputs>()
                                    {
                                        new DynamicInputs("IDDepartamentoGeradorInsatisfacao", Drarator.Commom.TZ.TXT_DEPARTAMENTOGERADORDAINSATISFACAO())
                                        {
                                            // The child's required flag mirrors the parent item's
                                            // Obrigatorio, so a mandatory dissatisfaction type
                                            // also makes the department mandatory, although the
                                            // child starts disabled.
                                            Valor = null,
                                            Type = DynamicInputType.SELETOR,
                                            IsRequired = item.Obrigatorio,
                                            Enabled = false,
                                            ClickEvent = null
                                        }
                                    }
                                };
                                break;
                            case DadoDeNaoFechamento.TIPOINDEFERIMENTODECREDITO:
                                // ShowChilds is false on both the parent and its bank child, and
                                // the child inherits the parent's required flag.
                                DI = new DynamicInputs("IDTipoIndeferimentoCredito", item.Nomenclatura ?? DadoDeNaoFechamento.TIPOINDEFERIMENTODECREDITO.GetEnumDescription())
                                {
                                    Valor = null,
                                    Type = DynamicInputType.SELETOR,
                                    IsRequired = item.Obrigatorio,
                                    ShowChilds = false,
                                    ClickEvent = null,
                                    Childs = new List<DynamicInputs>()
                                    {
                                        new DynamicInputs("IDBancoCooperativa", Drarator.Commom.TZ.TXT_BANCO())
                                        {
                                            Valor = null,
                                            Type = DynamicInputType.SELETOR,
                                            IsRequired = item.Obrigatorio,
                                            ShowChilds = false,
                                            ClickEvent =  null
                                        }
                                    }
                                };
                                break;
                            case DadoDeNaoFechamento.PRODUTOCONCORRENTE:
                                DI = new DynamicInputs("IDProdutoConcorrente", item.Nomenclatura ?? DadoDeNaoFechamento.PRODUTOCONCORRENTE.GetEnumDescription())
                                {
                                    Valor = null,
                                    Type = DynamicInputType.SELETOR,
                                    IsRequired = item.Obrigatorio,
                                    ClickEvent = null,
                                };
                                break;
                            default:
                                break;
                        }
                        // Each non-description item adds exactly one entry, and the list order
                        // follows the order in which the items were returned.
                        _ListaDeCamposDinamicosMotivoNaoFechamento.Add(DI);
                    }

                    // With no description item configured, the description block is hidden and
                    // emptied, and the description is not mandatory.
                    if (_listaMotivoCLiente.Where(x => x.DadoDeNaoFechamento == DadoDeNaoFechamento.Descricao).ToList().Count == 0)
                    {
                        ovLBL_DescricaoMotivoNaoFechamento.Visibility = ViewStates.Gone;
                        ovTXT_DescricaoMotivoNaoFechamento.Text = null;
                        _ObrigaMotivoNaoFechamento = false;
                    }
                    else
                    {
                        // First() is safe because the count check above found at least one
                        // description item. Only the first one's label and required flag are used.
                        var itens = _listaMotivoCLiente.Where(x => x.DadoDeNaoFechamento == DadoDeNaoFechamento.Descricao).First();
                        ovTV_DescricaoMotivoNaoFechamento.Text = itens.Nomenclatura ?? GetString(Resource.String.TXT_MOTIVONAOFECHAMENTO);
                        // The text box's own required attribute and _ObrigaMotivoNaoFechamento are
                        // both set from the same Obrigatorio value, so the two stay in step.
                        ovTXT_DescricaoMotivoNaoFechamento.attr_isRequired = itens.Obrigatorio;
                        // The text is cleared every time the reason changes, so a description
                        // typed for an earlier reason is not carried over.
                        ovTXT_DescricaoMotivoNaoFechamento.Text = null;
                        ovLBL_DescricaoMotivoNaoFechamento.Visibility = ViewStates.Visible;
                        _ObrigaMotivoNaoFechamento = itens.Obrigatorio;
                        _MotivoNaoFehcamentoDescricaoNomenclatura = itens.Nomenclatura ?? GetString(Resource.String.TXT_MOTIVONAOFECHAMENTO);
                    }

                    // A new core is built over the freshly filled list and DynamicInputsContainer
                    // on every call. GenerateFields is awaited so the fields exist before values
                    // are applied below.
                    _DynamicInputCoreMotivoNaoFechamento = new DynamicInputsCore(this, _ListaDeCamposDinamicosMotivoNaoFechamento, DynamicInputsContainer);
                    await _DynamicInputCoreMotivoNaoFechamento.GenerateFields();
                }
                else
                {
                    // With no configured items, any fields generated by an earlier call are
                    // destroyed and the core reference is dropped, so later code sees null rather
                    // than a stale core.
                    if (_DynamicInputCoreMotivoNaoFechamento != null)
                    {
                        _DynamicInputCoreMotivoNaoFechamento.DestroyAllEntrys();
                        _DynamicInputCoreMotivoNaoFechamento = null;
                    }

                    // Without configuration, the description falls back to the default label and
                    // becomes mandatory, so at least one reason field is still required.
                    ovTV_DescricaoMotivoNaoFechamento.Text = GetString(Resource.String.TXT_MOTIVONAOFECHAMENTO);
                    ovTXT_DescricaoMotivoNaoFechamento.attr_isRequired = true;
                    ovTXT_DescricaoMotivoNaoFechamento.Text = null;
                    ovLBL_DescricaoMotivoNaoFechamento.Visibility = ViewStates.Visible;
                    _ObrigaMotivoNaoFechamento = true;
                    _MotivoNaoFehcamentoDescricaoNomenclatura = GetString(Resource.String.TXT_MOTIVONAOFECHAMENTO);
                }

                // Callers can pass false to build empty fields without reapplying stored values,
                // for example when the user switches to another reason.
                if (AplicaValores)
                {
                    // Runs after GenerateFields or after the old fields are destroyed, so values
                    // are applied to the current set of inputs.
                    await AplicaValoresEmCamposMotivoNaoFechamento();
                }

                // Form elements are gathered again from the scroll view after fields were added or
                // removed, so validation covers exactly the inputs now on screen.
                FormElements = el.ItensMenu(ovSCV_Page);
                fv.PrepareValidation(FormElements);
            }
            catch (Exception ex)
            {
                // Any failure from loading, building or applying values ends here and is shown to
                // the user as a message. Fields may then be partly built.
                DroidUtils.MostraMensagem(ex.Message);
            }
            finally
            {
                // Runs on every path, including the early failure cases, so the progress dialog
                // never stays on screen.
                _progressDialog.Dismiss();
            }
        }
    }
}
