/*
 * Handles a tap on a day in the horizontal menu of ConsultaExecucaoDeServicosActivity: it resets
 * every day layout to a plain circle background, outlines the tapped day in grey unless it was
 * built for the current day, reads the date from the view's Tag and reloads that day's requests.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.utils;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using Microcharts;
using Android.Widget;
using FFImageLoading;
using CRM.Regras;
using CRM.Entidades.container;
using com.pelnedex.crm.utils.componentes;

namespace com.pelnedex.crm.activities.execucaodeservicos
{
    class MenuHorizontalClickListener : Java.Lang.Object, View.IOnClickListener
    {
        ConsultaExecucaoDeServicosActivity ConsultaExecucaoDeServicosActivity;

        /// <summary>
        /// When true, the tapped view gets no grey outline.
        /// </summary>
        bool diaAtual;
        /// Construtor.
        public MenuHorizontalClickListener(ConsultaExecucaoDeServicosActivity ConsultaExecucaoDeServicosActivity, bool diaAtual = false)
        {
            this.ConsultaExecucaoDeServicosActivity = ConsultaExecucaoDeServicosActivity;
            this.diaAtual = diaAtual;
        }

        /// Evento ao clicar
        public async void OnClick(View view)
        {
            var drawable = ConsultaExecucaoDeServicosActivity.CriarDrawableCiculo();

            // All layouts share the single drawable instance created above.
            foreach (LinearLayout llTable in ConsultaExecucaoDeServicosActivity.listLinearLayouts)
            {
                llTable.Background = drawable;
            }
            if (!diaAtual)
            {
                drawable = ConsultaExecucaoDeServicosActivity.CriarDrawableCiculo();
                drawable.SetStroke(2, Color.Rgb(117, 117, 117));
                view.Background = drawable;
            }
            // The Tag must hold a date string Convert.ToDateTime can parse; it is set before the
            // query so ConsultaSolicitacoes uses it.
            ConsultaExecucaoDeServicosActivity.DataSelecionada = Convert.ToDateTime(view.Tag.ToString());
            await ConsultaExecucaoDeServicosActivity.ConsultaSolicitacoes();
        }
    }
}
