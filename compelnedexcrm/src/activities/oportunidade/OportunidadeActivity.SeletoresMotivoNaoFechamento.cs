/*
 * Builds the selection and clear handlers for a set of DynamicInputs fields on this activity,
 * including the dependent enabling and resetting of their child inputs. The two Seleciona methods
 * load a list through DroidUtils.EditTextTask with the tapped EditText, then open abreSeletorPopup
 * with an item-click handler and a clear handler bound to the same input. Each item-click factory
 * captures one input and reads the tapped row from the adapter. It stores the row in input.Valor
 * as a SeletorClass of Id and Descricao and copies the description into input.FormEditText.
 * Several handlers also change the input's Childs and then call
 * _DynamicInputCoreMotivoNaoFechamento.Update or rebuild FormElements for validation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using CRM;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using com.pelnedex.crm.com.pelnedex.crm.utils.DynamicInputsCore;
using com.pelnedex.crm.domain;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.activities.oportunidade
{
    public partial class OportunidadeActivity : CRMActivity, View.IOnClickListener
    {
        /// <summary>
        /// The sender is cast to both EditText and View, so this must be wired only to an
        /// EditText's event. The enum's description becomes the popup title.
        /// </summary>
        private async void SelecionaBancoCooperativa(object sender, EventArgs e, DynamicInputs input, Enum dadoDeNaoFechamento)
        {
            List<BancoCooperativa> bancos = await DroidUtils.EditTextTask<BancoCooperativa>(async () =>
            {
                return new BancoCooperativaBO(null, null).GetBancos();
            }, (EditText)sender);

            // The selection handler and the clear handler are both built for the same input, so
            // choosing or clearing a bank only touches that field.
            abreSeletorPopup<DBNull>(ObjectExtensions.GetEnumDescription(dadoDeNaoFechamento), bancos, (View)sender, BancoCooperativaSelecionado(input), () => DBNull.Value, null, LimpaSeletor(input), null, true, false);
        }

        /// <summary>
        /// The loader comes from the caller, so which departments are offered is decided where this
        /// handler is attached.
        /// </summary>
        private async void SelecionaDepartamentoGeradorInsatisfacao(object sender, EventArgs e, DynamicInputs input, Enum dadoDeNaoFechamento, Func<Task<List<DepartamentoGeradorInsatisfacao>>> buscaDepartamentos)
        {
            List<DepartamentoGeradorInsatisfacao> departamentos = await DroidUtils.EditTextTask<DepartamentoGeradorInsatisfacao>(buscaDepartamentos, (EditText)sender);

            abreSeletorPopup<DBNull>(ObjectExtensions.GetEnumDescription(dadoDeNaoFechamento), departamentos, (View)sender, DepartamentoGeradorInsatisfacaoSelecionado(input), () => DBNull.Value, null, LimpaSeletor(input), null, true, false);
        }

        /// <summary>
        /// Clears both the stored value and the visible text so they stay in step. Unlike
        /// LimpaTipoInsatisfacao and LimpaTipoIndeferimentoCredito, it leaves child inputs alone.
        /// </summary>
        private EventHandler<DialogClickEventArgs> LimpaSeletor(DynamicInputs input)
        {
            return (s1, e1) =>
            {
                input.Valor = null;
                input.FormEditText.Text = null;
            };
        }

        /// <summary>
        /// The row is stored as it is, not copied into a new SeletorClass.
        /// </summary>
        private EventHandler<AdapterView.ItemClickEventArgs> SeletorSelecionado(DynamicInputs input)
        {
            return (s1, e1) =>
            {
                SeletorClass seletor = ObjectTypeHelper.Cast<SeletorClass>(e1.Parent.GetItemAtPosition(e1.Position));
                input.Valor = seletor;
                input.FormEditText.Text = seletor.Descricao;
            };
        }

        /// <summary>
        /// Origins, like the other list types below, are turned into a SeletorClass so that
        /// input.Valor always has the same Id and Descricao shape, whatever list the popup showed.
        /// </summary>
        private EventHandler<AdapterView.ItemClickEventArgs> OrigemDaCompraSelecionada(DynamicInputs input)
        {
            return (s1, e1) =>
            {
                OrigemDaCompra origem = ObjectTypeHelper.Cast<OrigemDaCompra>(e1.Parent.GetItemAtPosition(e1.Position));
                input.Valor = new SeletorClass { Id = origem.IdOrigemDaCompra, Descricao = origem.Descricao };
                input.FormEditText.Text = origem.Descricao;
            };
        }

        private EventHandler<AdapterView.ItemClickEventArgs> DiferencialCondicaoDePagamentoSelecionado(DynamicInputs input)
        {
            return (s1, e1) =>
            {
                DiferencialCondicaoDePagamento diferencial = ObjectTypeHelper.Cast<DiferencialCondicaoDePagamento>(e1.Parent.GetItemAtPosition(e1.Position));
                input.Valor = new SeletorClass { Id = diferencial.IdDiferencialCondicaoDePagamento, Descricao = diferencial.Descricao };
                input.FormEditText.Text = diferencial.Descricao;
            };
        }

        private EventHandler<AdapterView.ItemClickEventArgs> MotivoDesistenciaSelecionado(DynamicInputs input)
        {
            return (s1, e1) =>
            {
                MotivoDesistencia motivo = ObjectTypeHelper.Cast<MotivoDesistencia>(e1.Parent.GetItemAtPosition(e1.Position));
                input.Valor = new SeletorClass { Id = motivo.IdMotivoDesistencia, Descricao = motivo.Descricao };
                input.FormEditText.Text = motivo.Descricao;
            };
        }

        /// <summary>
        /// A choice with Id 1 enables and requires every child. Any other Id makes each child
        /// optional and disabled with a fixed value. For example, choosing Id 0 leaves a child
        /// named "ProgramarAlerta" holding Id 0 with the TXT_NAO text, and every other child
        /// holding the integer 1.
        /// </summary>
        private EventHandler<AdapterView.ItemClickEventArgs> SimNaoSelecionado(DynamicInputs input)
        {
            return async (s1, e1) =>
            {
                SeletorClass obj = ObjectTypeHelper.Cast<SeletorClass>(e1.Parent.GetItemAtPosition(e1.Position));
                input.Valor = obj;
                input.FormEditText.Text = obj.Descricao;
                // List.ForEach takes an Action, so each async lambda returns at its await. The
                // FormElements rebuild below is not held back until each UpdateInput finishes.
                input.Childs.ForEach(async x =>
                {
                    if (obj.Id == 1L)
                    {
                        x.Enabled = true;
                        x.IsRequired = true;
                    }
                    else
                    {
                        x.IsRequired = false;
                        if (x.CampoNome == "ProgramarAlerta")
                        {
                            // This child is a selector, so it gets a SeletorClass rather than the
                            // plain number the other children get.
                            x.Valor = new SeletorClass { Id = 0L, Descricao = Drarator.Commom.TZ.TXT_NAO() };
                        }
                        else
                        {
                            x.Valor = 1;
                        }
                        x.Enabled = false;
                    }
                    await x.UpdateInput();
                });
                // Runs after the children's IsRequired and Enabled flags have been set in the loop
                // above.
                FormElements = el.ItensMenu(ovSCV_Page, false, false, false);
                fv.PrepareValidation(FormElements, false, true, null);
            };
        }

        /// <summary>
        /// Loads the departments linked to the chosen type and uses how many there are to decide
        /// the children's state. With 0 departments, the children are cleared and disabled. With 3,
        /// they are cleared and enabled for the user to pick from. With exactly 1, they are enabled
        /// and then prefilled below.
        /// </summary>
        private EventHandler<AdapterView.ItemClickEventArgs> TipoInsatisfacaoSelecionado(DynamicInputs input)
        {
            return async (s1, e1) =>
            {
                TipoInsatisfacao tipo = ObjectTypeHelper.Cast<TipoInsatisfacao>(e1.Parent.GetItemAtPosition(e1.Position));
                input.Valor = new SeletorClass { Id = tipo.IdTipoInsatisfacao, Descricao = tipo.Descricao };
                input.FormEditText.Text = tipo.Descricao;
                // The query is filtered by the chosen type's IdTipoInsatisfacao.
                List<DepartamentoGeradorInsatisfacao> _departamentos = await new DepartamentoGeradorInsatisfacaoBO(null, null).GetListDepartamentoGeradorInsatisfacaoAsync(tipo.IdTipoInsatisfacao);
                // Either branch sets each child's Valor to null first, so a department left from
                // an earlier type never survives a type change.
                if (_departamentos.Count() > 0)
                {
                    input.Childs.ForEach(x =>
                    {
                        x.Valor = null;
                        x.Enabled = true;
                        x.UpdateInput();
                    });
                }
                else
                {
                    input.Childs.ForEach(x =>
                    {
                        x.Valor = null;
                        x.Enabled = false;
                        x.UpdateInput();
                    });
                }
                // The parent is refreshed after its children so that its own display reflects the
                // new value.
                input.UpdateInput();
                // With exactly one department, it is assigned to every child as the value. This
                // happens after the refreshes above, so each child is refreshed again here.
                if (_departamentos.Count == 1)
                {
                    input.Childs.ForEach(x =>
                    {
                        x.Valor = new SeletorClass { Id = _departamentos.First().IdDepartamentoGeradorInsatisfacao, Descricao = _departamentos.First().Descricao };
                        x.UpdateInput();
                    });
                }
            };
        }

        /// <summary>
        /// Clearing the type also clears and disables every child, matching the no-departments case
        /// of TipoInsatisfacaoSelecionado.
        /// </summary>
        private EventHandler<DialogClickEventArgs> LimpaTipoInsatisfacao(DynamicInputs input)
        {
            return (s1, e1) =>
            {
                input.Valor = null;
                input.FormEditText.Text = null;
                input.Childs.ForEach(x =>
                {
                    x.Valor = null;
                    x.Enabled = false;
                    x.UpdateInput();
                });
                // Only this field's CampoNome is passed to Update.
                _DynamicInputCoreMotivoNaoFechamento.Update(new List<string> { input.CampoNome });
            };
        }

        private EventHandler<AdapterView.ItemClickEventArgs> DepartamentoGeradorInsatisfacaoSelecionado(DynamicInputs input)
        {
            return async (s1, e1) =>
            {
                DepartamentoGeradorInsatisfacao departamento = ObjectTypeHelper.Cast<DepartamentoGeradorInsatisfacao>(e1.Parent.GetItemAtPosition(e1.Position));
                input.Valor = new SeletorClass { Id = departamento.IdDepartamentoGeradorInsatisfacao, Descricao = departamento.Descricao };
                input.FormEditText.Text = departamento.Descricao;
            };
        }

        /// <summary>
        /// When the chosen type has IndeferidoViaBanco set, the children are shown and keep their
        /// values. Otherwise they are hidden and their values are set to null, so a hidden child
        /// never carries an old bank choice. Either way, Update is called with this field's name.
        /// </summary>
        private EventHandler<AdapterView.ItemClickEventArgs> TipoIndeferimentoCreditoSelecionado(DynamicInputs input)
        {
            return async (s1, e1) =>
            {
                TipoIndeferimentoCredito tipo = ObjectTypeHelper.Cast<TipoIndeferimentoCredito>(e1.Parent.GetItemAtPosition(e1.Position));
                input.Valor = new SeletorClass { Id = tipo.IdTipoIndeferimentoCredito, Descricao = tipo.Descricao };
                input.FormEditText.Text = tipo.Descricao;
                if (tipo.IndeferidoViaBanco)
                {
                    input.ShowChilds = true;
                }
                else
                {
                    input.ShowChilds = false;
                    input.Childs.ForEach(x =>
                    {
                        x.Valor = null;
                        x.UpdateInput();
                    });
                }
                _DynamicInputCoreMotivoNaoFechamento.Update(new List<string> { input.CampoNome });
            };
        }

        /// <summary>
        /// This mirrors the non-bank branch of TipoIndeferimentoCreditoSelecionado. It hides and
        /// clears the children and changes no Enabled flag.
        /// </summary>
        private EventHandler<DialogClickEventArgs> LimpaTipoIndeferimentoCredito(DynamicInputs input)
        {
            return (s1, e1) =>
            {
                input.Valor = null;
                input.FormEditText.Text = null;
                input.ShowChilds = false;
                input.Childs.ForEach(x =>
                {
                    x.Valor = null;
                    x.UpdateInput();
                });
                _DynamicInputCoreMotivoNaoFechamento.Update(new List<string> { input.CampoNome });
            };
        }

        /// <summary>
        /// The Id comes from IDBancoCooperativa.
        /// </summary>
        private EventHandler<AdapterView.ItemClickEventArgs> BancoCooperativaSelecionado(DynamicInputs input)
        {
            return async (s1, e1) =>
            {
                BancoCooperativa banco = ObjectTypeHelper.Cast<BancoCooperativa>(e1.Parent.GetItemAtPosition(e1.Position));
                input.Valor = new SeletorClass { Id = banco.IDBancoCooperativa, Descricao = banco.Descricao };
                input.FormEditText.Text = banco.Descricao;
            };
        }

        /// <summary>
        /// Lists competitor products for the branch in CRM.DAO.Contexto.Instance.IDFilial, with an
        /// empty text filter. The id is passed through as given.
        /// </summary>
        private async Task<List<Produto>> BuscaProdutosConcorrentes(long? id)
        {
            return await new ProdutoBO(null, null, 50).GetListProdutoConcorrenteAsync(CRM.DAO.Contexto.Instance.IDFilial, "", id);
        }

        private EventHandler<AdapterView.ItemClickEventArgs> ProdutoConcorrenteSelecionado(DynamicInputs input)
        {
            return (s1, e1) =>
            {
                Produto produto = ObjectTypeHelper.Cast<Produto>(e1.Parent.GetItemAtPosition(e1.Position));
                input.Valor = new SeletorClass { Id = produto.IDProduto, Descricao = produto.Descricao };
                input.FormEditText.Text = produto.Descricao;
            };
        }

        /// <summary>
        /// This lookup reads the branch through Contexto.Util.GetContextoAtual() rather than
        /// Contexto.Instance, which BuscaProdutosConcorrentes uses.
        /// </summary>
        private async Task<List<Empresaconcorrente>> BuscaEmpresasConcorrentes(long? id)
        {
            return await new EmpresaConcorrenteBO(null, null).GetEmpresasConcorrenteDescricaoNaoExataAsync("", CRM.DAO.Contexto.Util.GetContextoAtual().IDFilial, id);
        }

        private EventHandler<AdapterView.ItemClickEventArgs> EmpresaConcorrenteSelecionada(DynamicInputs input)
        {
            return (s1, e1) =>
            {
                Empresaconcorrente empresa = ObjectTypeHelper.Cast<Empresaconcorrente>(e1.Parent.GetItemAtPosition(e1.Position));
                input.Valor = new SeletorClass { Id = empresa.idempresaconcorrente, Descricao = empresa.Descricao };
                input.FormEditText.Text = empresa.Descricao;
            };
        }

        /// <summary>
        /// The enum value is taken from listEnum by the clicked position, not from the adapter. So
        /// listEnum must be in the same order as the popup rows; for example, clicking the third
        /// row reads listEnum[2].
        /// </summary>
        private EventHandler<AdapterView.ItemClickEventArgs> IndisponibilidadeDeEstoqueSelecionada(DynamicInputs input, List<IndisponibilidadeDeEstoqueEnum> listEnum)
        {
            return (s1, e1) =>
            {
                IndisponibilidadeDeEstoqueEnum indisponibilidade = listEnum.ToArray()[e1.Position];
                // Id is the enum's integer value, and the description from GetEnumDescription is
                // used both as Descricao and as the visible text.
                input.Valor = new SeletorClass { Id = (int)indisponibilidade, Descricao = ObjectExtensions.GetEnumDescription(indisponibilidade) };
                input.FormEditText.Text = ObjectExtensions.GetEnumDescription(indisponibilidade);
            };
        }
    }
}
