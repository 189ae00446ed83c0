/*
 * Drives the selector fields of a demonstration-field form. Each click handler loads a first list
 * through DroidUtils.EditText and opens a popup selector with three callbacks: one for the picked
 * item, one that re-queries for typed text, and one for clearing. Picks are kept in shared fields
 * such as ParceiroSelecionado, PropriedadeSelecionado, CidadeSelecionada and RegiaoSelecionada.
 * Later handlers read these fields, so the property, city, region and channel lookups depend on
 * the partner already chosen. PreencheTela restores the same fields from the entity in the intent
 * and leaves most of them editable only while that entity is pending.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using CRM.DAO;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using Java.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Drarator.Commom;

namespace com.pelnedex.crm.activities.campodemonstrativo
{
    public partial class CampoDemonstrativoActivity : CRMActivity
    {
        /// <summary>
        /// Partner picker: choosing a partner fills email, CPF/CNPJ and region, and can reset the
        /// property and city that depended on the previous partner.
        /// </summary>
        private async void OvTXT_Parceiro_Click(object sender, EventArgs e)
        {
            var parametrosBusca = new ContainerBuscaParceiro
            {
                IDFilial = Contexto.Instance.IDFilial,
                IDUsuario = Contexto.Instance.IDUsuario,
                IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial,
                Limit = LIMITE_RESULTADOS
            };

            // The first list carries no name filter and is capped at LIMITE_RESULTADOS; typed text
            // is handled by the filter callback below.
            var list = await DroidUtils.EditText(() => new BuscaParceiroBO(null, null).BuscaParceiroDemonstrativo(parametrosBusca).ReturnListParceiro, sender);

            abreSeletorPopupLimitado($"{MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.Parceiro))}", list, sender as View, async (s1, e1) =>
            {
                ParceiroSelecionado = ObjectTypeHelper.Cast<Parceiro>(e1.Parent.GetItemAtPosition(e1.Position));

                // The field still holds the previous partner's name here, so a difference means
                // the partner really changed. Only then are property, address, phone, area and
                // city cleared; picking the same partner again keeps them.
                if (((EditText)sender).Text != ParceiroSelecionado.nome)
                {
                    PropriedadeSelecionado = null;
                    ovTXT_Propriedade.Text = null;
                    ovTXT_AreaTotal.Text = "";
                    ovTXT_Endereco.Text = "";
                    ovTXT_Telefone.Text = "";

                    CidadeSelecionada = null;
                    ovTXT_Cidade.Text = null;

                    // The null-conditional skips this when the options menu has not been created
                    // yet.
                    iMenu?.FindItem(Resource.Id.action_propriedades).SetVisible(false);
                }

                ((EditText)sender).Text = ParceiroSelecionado.nome;

                ovTXT_Email.Text = ParceiroSelecionado.email;

                // Awaited so the document field is filled before the region lookup starts.
                await SetCpfCpnj(ParceiroSelecionado);

                await new CampoDemonstrativoBO(null, null).GetRegiaoSmartAsync(ParceiroSelecionado.IDParceiro, "");

                // This result becomes ListaRegiao, which decides whether the region field is
                // locked.
                var list = await new CampoDemonstrativoBO(null, null).GetRegiaoSmartAsync(ParceiroSelecionado.IDParceiro, "");

                ListaRegiao = list;

                // Exactly one region auto-selects it and disables the field, e.g. a partner with a
                // single region gets it filled and locked. Zero or several regions leave the field
                // empty and editable.
                if (ListaRegiao.Count() == 1)
                {
                    RegiaoSelecionada = ListaRegiao.First();
                    ovTXT_Regiao.Text = RegiaoSelecionada.Nome;
                    ovTXT_Regiao.Enabled = false;
                }
                else
                {
                    RegiaoSelecionada = null;
                    ovTXT_Regiao.Text = null;
                    ovTXT_Regiao.Enabled = true;
                }


            }, (descricao) =>
            {
                // Reassigns the captured parametrosBusca with the typed text as IlikeNomeParceiro,
                // keeping the same filial, user, group and limit as the first search.
                parametrosBusca = new ContainerBuscaParceiro
                {
                    IDFilial = Contexto.Instance.IDFilial,
                    IDUsuario = Contexto.Instance.IDUsuario,
                    IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial,
                    IlikeNomeParceiro = descricao,
                    Limit = LIMITE_RESULTADOS
                };

                // Runs synchronously, because the filter callback must return the list directly.
                return new BuscaParceiroBO(null, null).BuscaParceiroDemonstrativo(parametrosBusca).ReturnListParceiro;

            }, null, (ev, ar) =>
            {
                // Clearing the partner also drops channel and email, but leaves property, city and
                // region fields as they are.
                ParceiroSelecionado = null;
                CanalSelecionado = null;

                ovTXT_Parceiro.Text = "";
                ovTXT_Email.Text = "";
                ovTXT_Canal.Text = "";
            });
        }

        /// <summary>
        /// Fills the CPF/CNPJ field from the partner's person type. Type 0 reads the legal-entity
        /// record and type 1 the natural-person record. A null partner or any other type leaves the
        /// field unchanged.
        /// </summary>
        private async Task SetCpfCpnj(Parceiro parceiro)
        {
            switch (parceiro?.tipoPessoa)
            {
                case 0:
                    var qcnpj = await new PessoaJuridicaBO(null, null).GetAsync(parceiro.IDParceiro);
                    // Copies cnpj into cgc so the field shows cgc; if the record is missing, the
                    // field is set to null.
                    if (qcnpj != null)
                        qcnpj.cgc = qcnpj.cnpj;
                    ovTXT_CPFCNPJ.Text = qcnpj?.cgc;
                    break;

                case 1:
                    var qcpf = await new PessoaFisicaBO(null, null).GetAsync(parceiro.IDParceiro);
                    ovTXT_CPFCNPJ.Text = qcpf?.cpf;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Property picker restricted to the selected partner; with no partner, IDParceiro stays
        /// null in the search parameters.
        /// </summary>
        private async void OvTXT_Propriedade_Click(object sender, EventArgs e)
        {
            var paramsProriedade = new ContainerBuscaPropriedade()
            {
                IDUsuario = Contexto.Instance.IDUsuario,
                IDFilial = Contexto.Instance.IDFilial,
                IDParceiro = ParceiroSelecionado?.IDParceiro
            };

            var list = await DroidUtils.EditText(async () =>
            {
                var busca = await new BuscaPropriedadeBO(null, null).GetBuscaPropriedadeAsync(paramsProriedade);
                return busca.ReturnListPropriedadeConsulta;
            }, sender);

            abreSeletorPopupLimitado(GetString(Resource.String.Propriedade), list, sender as View, (s1, e1) =>
            {
                // Selecting a property copies its area, address and phone into the form and
                // resolves its city.
                PropriedadeSelecionado = ObjectTypeHelper.Cast<Propriedade>(e1.Parent.GetItemAtPosition(e1.Position));
                ovTXT_Propriedade.Text = PropriedadeSelecionado.Nome;
                ovTXT_AreaTotal.Text = PropriedadeSelecionado.AreaTotal?.ToString();
                ovTXT_Endereco.Text = PropriedadeSelecionado.Endereco;
                ovTXT_Telefone.Text = PropriedadeSelecionado.Telefone;

                // The city comes from the property's IDCidade through a synchronous lookup; its
                // Descricao is read directly on the next line.
                CidadeSelecionada = new CidadeBO(null, null, 0, false).GetCidade(PropriedadeSelecionado.IDCidade);
                ovTXT_Cidade.Text = CidadeSelecionada.Descricao;
            }, (descricao) =>
            {
                // Mutates the same parameter object used by the first search, so the last typed
                // description stays set on it for later searches in this popup.
                paramsProriedade.Descricao = descricao;

                var busca = new BuscaPropriedadeBO(null, null).GetBuscaPropriedade(paramsProriedade);

                return busca.ReturnListPropriedadeConsulta;

            }, null, (ev, ar) =>
            {
                // Clearing the property also clears the city, since the city was derived from it.
                PropriedadeSelecionado = null;
                ovTXT_Propriedade.Text = "";
                ovTXT_AreaTotal.Text = "";
                ovTXT_Endereco.Text = "";
                ovTXT_Telefone.Text = "";

                CidadeSelecionada = null;
                ovTXT_Cidade.Text = null;
            });
        }

        /// <summary>
        /// City picker; it needs a partner because the city list is restricted by IDParceiro.
        /// </summary>
        private async void OvTXT_Cidade_Click(object sender, EventArgs e)
        {
            if (ParceiroSelecionado == null)
            {
                DroidUtils.MostraMensagem($"Selecione um {MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.Parceiro))}", GravityFlags.Center);
                return;
            }

            // The same call, with the same arguments, is repeated by the filter callback below.
            var CidadeList = await DroidUtils.EditText(async () => await new CidadeBO(null, null, 0, false).GetListCidadesPorUsuarioAsync(true, ParceiroSelecionado?.IDParceiro), sender);

            abreSeletorPopupLimitado(GetString(Resource.String.txt_Cidade), CidadeList, sender as View, (s1, e1) =>
            {
                CidadeSelecionada = ObjectTypeHelper.Cast<Cidade>(e1.Parent.GetItemAtPosition(e1.Position));
                ((EditText)sender).Text = CidadeSelecionada.Descricao;
            }, (descricao) =>
            {
                // Fetches the whole list again, blocks on Result, and keeps entries whose
                // upper-cased Descricao contains the upper-cased text; for example, "cam" matches
                // "Campinas".
                return new CidadeBO(null, null, 0, false).GetListCidadesPorUsuarioAsync(true, ParceiroSelecionado?.IDParceiro).Result.Where(x => x.Descricao.ToUpper().Contains(descricao.ToUpper())).ToList();

            }, null, (ev, ar) =>
            {
                // Only the selection is reset; the field text is left as typed.
                CidadeSelecionada = null;
            });
        }

        /// <summary>
        /// Region picker that lists the available regions of the selected partner by description
        /// only.
        /// </summary>
        private async void OvTXT_Regiao_Click(object sender, EventArgs e)
        {
            if (ParceiroSelecionado == null)
            {
                DroidUtils.MostraMensagem($"Selecione um {MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.Parceiro))}", GravityFlags.Center);
                return;
            }

            // Queried on every click, so the list reflects the current partner rather than
            // ListaRegiao.
            var listaRegioesDisponiveis = await new CampoDemonstrativoBO(null, null).GetRegiaoSmartAsync(ParceiroSelecionado.IDParceiro, "");

            abreSeletorPopup(Resource.String.txt_Regiao, listaRegioesDisponiveis.Select(x => x.Descricao).ToList(), sender as View, (s1, e1) =>
            {
                // The popup holds plain strings, so the picked text is mapped back to a region
                // object.
                var item = Convert.ToString(e1.Parent.GetItemAtPosition(e1.Position));

                // When descriptions repeat, the first region with that description is chosen.
                RegiaoSelecionada = listaRegioesDisponiveis.Where(x => x.Descricao == item).First();

                ((EditText)sender).Text = RegiaoSelecionada.Descricao;
            }, () => DBNull.Value, null, (s1, e1) =>
            {
                RegiaoSelecionada = null;
            }, null, true, false);
        }

        /// <summary>
        /// Safra picker; the loaded list is kept in listaSafrasDisponiveis for use outside this
        /// handler.
        /// </summary>
        private async void OvTXT_Safra_Click(object sender, EventArgs e)
        {
            listaSafrasDisponiveis = await DroidUtils.EditText(async () => await new SafraBO(null, null).GetListPorGrupoEmpresarialAsync(), sender);

            abreSeletorPopupLimitado(GetString(Resource.String.Safra), listaSafrasDisponiveis, sender as View, (s1, e1) =>
            {
                var item = ObjectTypeHelper.Cast<Safra>(e1.Parent.GetItemAtPosition(e1.Position));
                // The rest of the safra selection is delegated to ovAUT_Safra_ItemClick with the
                // same sender and event.
                ovAUT_Safra_ItemClick(sender, e1);

                // The selected culture and the cultivar text are cleared unless the cultivar text
                // equals the picked safra's description.
                if (ovTXT_Cultivar.Text == item.Descricao)
                {
                    return;
                }

                CulturaSelecionada = null;
                ovTXT_Cultivar.Text = "";
            }, (descricao) =>
            {
                // Re-reads the group's full safra list and filters it with the same
                // case-insensitive substring match as the city filter.
                return new SafraBO(null, null).GetListPorGrupoEmpresarial().Where(x => x.Descricao.ToUpper().Contains(descricao.ToUpper())).ToList();

            }, null);
        }

        /// <summary>
        /// Channel picker; with no partner, IDParceiro is -1 in both the first and the filtered
        /// search.
        /// </summary>
        private async void OvTXT_Canal_Click(object sender, EventArgs e)
        {
            var parametrosBusca = new ContainerBuscaParceiroCanal
            {
                IDFilial = Contexto.Instance.IDFilial,
                IDUsuario = Contexto.Instance.IDUsuario,
                IDParceiro = ParceiroSelecionado?.IDParceiro ?? -1
            };

            var list = await DroidUtils.EditText(async () => (await new ParceiroCanalBO(null, null).BuscaParceiroCanalAsync(parametrosBusca)).ReturnListParceiroCanal, sender);

            abreSeletorPopupLimitado(TZ.TXT_CANAL(), list, sender as View, (s1, e1) =>
            {
                CanalSelecionado = ObjectTypeHelper.Cast<ParceiroCanal>(e1.Parent.GetItemAtPosition(e1.Position));
                ((EditText)sender).Text = CanalSelecionado.Descricao;
            }, (descricao) =>
            {
                // The filtered search builds fresh parameters with the same producer restriction,
                // so typing a filter lists only channels of the selected producer.
                parametrosBusca = new ContainerBuscaParceiroCanal
                {
                    IDFilial = Contexto.Instance.IDFilial,
                    IDUsuario = Contexto.Instance.IDUsuario,
                    IDParceiro = ParceiroSelecionado?.IDParceiro ?? -1
                };

                // The channel filter is applied in memory on Descricao after the synchronous
                // search.
                return new ParceiroCanalBO(null, null).BuscaParceiroCanal(parametrosBusca).ReturnListParceiroCanal.Where(s => s.Descricao.ToUpper().Contains(descricao.ToUpper())).ToList();
            }, null, (ev, ar) =>
            {
                // Clears both the selection and the field text.
                CanalSelecionado = null;
                ovTXT_Canal.Text = "";
            });
        }

        /// <summary>
        /// Planting-type picker that loads all types, then filters them in memory by typed text.
        /// </summary>
        private async void ovTXT_TipoPlantio_Click(object sender, EventArgs e)
        {
            var list = await DroidUtils.EditText(async () => await new TipoDePlantioBO(null, null).GetTipoDePlantioAsync(), sender);
            abreSeletorPopupLimitado(TZ.TXT_TIPOPLANTIO(), list, sender as View, (s1, e1) =>
            {
                TipoDePlantioSelecionado = ObjectTypeHelper.Cast<Tipodeplantio>(e1.Parent.GetItemAtPosition(e1.Position));
                ((EditText)sender).Text = TipoDePlantioSelecionado.Descricao;
            }, (descricao) =>
            {
                return new TipoDePlantioBO(null, null).GetTipoDePlantio().Where(s => s.Descricao.ToUpper().Contains(descricao.ToUpper())).ToList();
            }, null, (ev, ar) =>
            {
                // Clears both the selection and the field text.
                TipoDePlantioSelecionado = null;
                ovTXT_TipoPlantio.Text = "";
            });
        }

        /// <summary>
        /// A null sender or event means a call from code, which goes straight to VerificarCultivar.
        /// </summary>
        private async void ovTXT_Cultivar_Click(object sender, EventArgs e)
        {
            if (sender == null || e == null)
                VerificarCultivar(null, null, false);
            else
            {
                // The culture popup opens only when the configuration marks cultivar as
                // Obrigatorio; every other setting is handed to VerificarCultivar.
                if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.ExibicaoCultivar == ConfiguradorCampoDemonstrativoExibicaoCultivarEnum.Obrigatorio)
                {
                    var list = await DroidUtils.EditText(async () => await new CulturaBO(null, null).GetListAtivasAsync(), sender);
                    abreSeletorPopupLimitado(TZ.TXT_CULTURAS(), list, sender as View, (s1, e1) =>
                    {
                        CulturaSelecionada = ObjectTypeHelper.Cast<Cultura>(e1.Parent.GetItemAtPosition(e1.Position));
                        ((EditText)sender).Text = CulturaSelecionada.Descricao;
                    }, (descricao) =>
                    {
                        // Re-reads the active cultures and filters them by upper-cased substring.
                        return new CulturaBO(null, null).GetListAtivas().Where(s => s.Descricao.ToUpper().Contains(descricao.ToUpper())).ToList();
                    }, null, (ev, ar) =>
                    {
                        CulturaSelecionada = null;
                        ovTXT_Cultivar.Text = "";
                    });
                }
                else
                    VerificarCultivar(null, null, false);
            }
        }

        /// <summary>
        /// Loads the saved record from the intent into the form and its selection fields, then
        /// restores the partner, property, city, region, cultivar, channel and planting type.
        /// </summary>
        private async Task PreencheTela()
        {
            // The null-forgiving operator only silences the compiler; a missing entity still fails
            // on the next line.
            var selecionada = GetEntityIntent<CampoDemonstrativo>()!;

            ParceiroSelecionado = await new ParceiroBO(null, null).GetAsync(selecionada.IDParceiro);
            await SetCpfCpnj(ParceiroSelecionado);
            ovTXT_Parceiro.Text = ParceiroSelecionado?.nome;
            // The partner, city, region, channel and planting-type fields stay editable only while
            // the record is pending.
            ovTXT_Parceiro.Enabled = selecionada.estaPendente;

            // Property details and city are restored only when the record has a property.
            if (selecionada.IDPropriedade != null)
            {
                PropriedadeSelecionado = await new PropriedadeBO(null, null).GetAsync(selecionada.IDPropriedade);
                ovTXT_Propriedade.Text = PropriedadeSelecionado.Nome;
                ovTXT_AreaTotal.Text = PropriedadeSelecionado.AreaTotal?.ToString();
                ovTXT_Endereco.Text = PropriedadeSelecionado.Endereco;
                ovTXT_Telefone.Text = PropriedadeSelecionado.Telefone;

                // IDCidade 0 means no city, so the city field keeps its current state.
                if (PropriedadeSelecionado.IDCidade != 0)
                {
                    CidadeSelecionada = new CidadeBO(null, null, 0, false).GetCidade(PropriedadeSelecionado.IDCidade);
                    ovTXT_Cidade.Text = CidadeSelecionada.Descricao;
                    ovTXT_Cidade.Enabled = selecionada.estaPendente;
                }
            }

            ovTXT_Email.Text = ParceiroSelecionado?.email;

            // The region comes from IDMesoregiao; a missing region leaves the text empty through
            // the null-conditional.
            RegiaoSelecionada = new RegiaoBO(null, null).Get(selecionada.IDMesoregiao);
            ovTXT_Regiao.Text = RegiaoSelecionada?.Descricao;
            ovTXT_Regiao.Enabled = selecionada.estaPendente;

            // Cultivar restoration is handed to VerificarCultivar with the record's
            // OriginalIDCampodemoPath.
            VerificarCultivar(null, selecionada.OriginalIDCampodemoPath);

            CanalSelecionado = new ParceiroCanalBO(null, null).GetParceiroCanal(selecionada.idCanal);
            ovTXT_Canal.Text = CanalSelecionado?.Descricao;
            ovTXT_Canal.Enabled = selecionada.estaPendente;

            // Planting type 0 means none was saved, so the field is left untouched.
            if (selecionada.IDTipodeplantio != 0)
            {
                TipoDePlantioSelecionado = new TipoDePlantioBO(null, null).GetTipoDePlantio(selecionada.IDTipodeplantio);
                ovTXT_TipoPlantio.Text = TipoDePlantioSelecionado.Descricao;
                ovTXT_TipoPlantio.Enabled = selecionada.estaPendente;
            }
        }
    }
}
