/*
 * Lists milk analysis records for the partner of the current attendance within a date range. The
 * range defaults to the last two months up to the current date. Each reload queries the repository
 * and appends a synthetic row flagged Media that holds the geometric mean of each component. It
 * then binds the rows to the list and writes the total and average volume. Tapping either date
 * field opens a picker, and picking or clearing a date reloads at once. An empty result shows the
 * empty layout and blanks the summary.
 */
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.leite;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.adapters.leite;
using com.pelnedex.crm.domain.leite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using CRM.DAO;

namespace com.pelnedex.crm.activities.leite
{
    [Activity (Label = "ConsultaAnaliseLeiteActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ConsultaAnaliseLeiteActivity : CRMActivity
    {
        /// <summary>
        /// Holds the query rows plus the appended mean row, and is replaced on every reload.
        /// </summary>
        private List<AnaliseLeite> listAnaliseLeite;

        private AnaliseLeiteRepository AnaliseLeiteDAO = AnaliseLeiteRepository.Instance;

        private RelativeLayout ovRL_Params { get { return FindViewById<RelativeLayout>(Resource.Id.RL_Params); } }
        private LinearLayout ovRL_Empty { get { return FindViewById<LinearLayout>(Resource.Id.RL_Empty); } }
        private RelativeLayout ovRL_ListView { get { return FindViewById<RelativeLayout>(Resource.Id.RL_ListView); } }
        private ListView ovLV_AnaliseLeite { get { return FindViewById<ListView>(Resource.Id.LV_AnaliseLeite); } }
        private EditText ovTXT_DataInicial { get { return FindViewById<EditText>(Resource.Id.TXT_DataInicial); } }
        private EditText ovTXT_DataFinal { get { return FindViewById<EditText>(Resource.Id.TXT_DataFinal); } }
        private TextView ovTXT_VolumeTotal { get { return FindViewById<TextView>(Resource.Id.TXT_VolumeTotal); } }
        private TextView ovTXT_MediaVolume { get { return FindViewById<TextView>(Resource.Id.TXT_MediaVolume); } }

        public ConsultaAnaliseLeiteActivity() : base(Resource.String.ccm_AnaliseLeite, "Análise Leite", true, false) { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            //Caso tenha fechado a Activity
            if (FechandoActivity())
            {
                return;
            }

            SetContentView(Resource.Layout.cfg_analiseleite);
            ovTXT_DataInicial.Click += ovTXT_DataInicial_Click;
            ovTXT_DataFinal.Click += ovTXT_DataFinal_Click;

            // Takes the current date from the app context, not from the device clock.
            var date = CRM.DAO.Contexto.Instance.DataHoraAtual;
            // AddMonths clamps the day when the target month is shorter. The short date pattern
            // used here is also the one the picker writes back.
            ovTXT_DataInicial.Text = date.AddMonths(-2).Date.ToString(MobileContext.Instance.getDateTimeFormat().ShortDatePattern);
            ovTXT_DataFinal.Text = date.Date.ToString(MobileContext.Instance.getDateTimeFormat().ShortDatePattern);

            PreencheListAnaliseLeite();
        }

        private decimal CalculaMediaGeometrica<T>(IEnumerable<T> items, string propertyName)
        {
            List<double> values = new List<double>();
            PropertyInfo propertyInfo = typeof(T).GetProperty(propertyName);

            foreach (T item in items)
            {
                values.Add(Convert.ToDouble(propertyInfo.GetValue(item, null)));
            }

            return (decimal)DCUtils.MediaGeometrica(values.ToArray());
        }

        private void PreencheListAnaliseLeite()
        {
            // The partner comes from the current attendance, so that attendance must already be
            // set when this screen loads.
            long idParceiro = RegraAtendimento.atendimento.idParceiro;
            
            // Either date may be null, for example after the clear button empties a field; it is
            // passed to the repository as is.
            DateTime? dtInicial = ovTXT_DataInicial.Text.ParseDateTime();
            DateTime? dtFinal = ovTXT_DataFinal.Text.ParseDateTime();

            // Querying again yields a fresh list, so a mean row from an earlier load is not
            // carried over.
            listAnaliseLeite = AnaliseLeiteDAO.findAnaliseLeite(idParceiro, dtInicial, dtFinal);

            if (listAnaliseLeite != null && listAnaliseLeite.Count() > 0)
            {
                // This row is added to the list only for display, and the adapter receives it
                // flagged through Media.
                AnaliseLeite analiseLeiteMedia = new AnaliseLeite();
                analiseLeiteMedia.Gordura = CalculaMediaGeometrica(listAnaliseLeite.Where(s => s.Gordura.HasValue), "Gordura");

                analiseLeiteMedia.Proteina = CalculaMediaGeometrica(listAnaliseLeite.Where(s => s.Proteina.HasValue), "Proteina");

                analiseLeiteMedia.Lactose = CalculaMediaGeometrica(listAnaliseLeite.Where(s => s.Lactose.HasValue), "Lactose");

                analiseLeiteMedia.Solidos = CalculaMediaGeometrica(listAnaliseLeite.Where(s => s.Solidos.HasValue), "Solidos");

                analiseLeiteMedia.Celulas = CalculaMediaGeometrica(listAnaliseLeite.Where(s => s.Celulas.HasValue), "Celulas");

                analiseLeiteMedia.Contagem = CalculaMediaGeometrica(listAnaliseLeite.Where(s => s.Contagem.HasValue), "Contagem");

                analiseLeiteMedia.ESD = CalculaMediaGeometrica(listAnaliseLeite.Where(s => s.ESD.HasValue), "ESD");

                analiseLeiteMedia.NUL = CalculaMediaGeometrica(listAnaliseLeite.Where(s => s.NUL.HasValue), "NUL");

                // A null Volume keeps the mean row out of the total and average below, since both
                // filter on Volume.HasValue.
                analiseLeiteMedia.Volume = null;
                analiseLeiteMedia.Media = true;

                listAnaliseLeite.Add(analiseLeiteMedia);

                //preenche o list view
                ovLV_AnaliseLeite.Adapter = new AnaliseLeiteAdapter(this, listAnaliseLeite);
                ovRL_Empty.Visibility = ViewStates.Gone;
                ovRL_ListView.Visibility = ViewStates.Visible;

                // N2 gives two decimals with group separators in the current culture; in en-US,
                // 1234.5 becomes "1,234.50". The label is bolded by Html.FromHtml.
                string textFormat = "<b>{0}</b>: {1:N2}";

                //Resumo: VolumeTotal e MediaVolume
                ovTXT_VolumeTotal.TextFormatted = Html.FromHtml(string.Format(textFormat, Android.App.Application.Context.Resources.GetString(Resource.String.lbl_total), listAnaliseLeite.Where(s => s.Volume.HasValue).Sum(s => s.Volume).Value));
                // A LINQ Average over nullable values returns null when nothing matches, so
                // GetValueOrDefault shows 0. With the volumes above, it gives 150.
                ovTXT_MediaVolume.TextFormatted = Html.FromHtml(string.Format(textFormat, Android.App.Application.Context.Resources.GetString(Resource.String.lbl_media), listAnaliseLeite.Where(s => s.Volume.HasValue).Average(s => s.Volume).GetValueOrDefault()));
            }
            else
            {
                // Removing the adapter keeps rows from a previous range from staying on screen.
                ovLV_AnaliseLeite.Adapter = null;
                ovRL_Empty.Visibility = ViewStates.Visible;
                ovRL_ListView.Visibility = ViewStates.Gone;
                ovTXT_VolumeTotal.Text = "";
                ovTXT_MediaVolume.Text = "";
            }

        }

        private void ovTXT_DataInicial_Click(object sender, EventArgs e)
        {
            // Opens the picker on the field's date, or on the current date when the field cannot
            // be parsed, for example after it was cleared.
            DateTime dateGet = ((TextView)sender).Text.ParseDateTime() ?? CRM.DAO.Contexto.Instance.DataHoraAtual;

            DatePickerDialog datePicker = new DatePickerDialog(this, (picker, arg) =>
            {
                //date selected
                ((TextView)sender).Text = arg.Date.ToString(MobileContext.Instance.getDateTimeFormat().ShortDatePattern);
                PreencheListAnaliseLeite();
            }, dateGet.Year, dateGet.Month - 1, dateGet.Day);



            // The second (negative) button clears the field, which removes that bound from the
            // next query.
            datePicker.SetButton2(GetString(Resource.String.btnLimpar), (s1, s2) =>
            {
                ((TextView)sender).Text = "";
                PreencheListAnaliseLeite();
            });


            datePicker.Show();
        }

        private void ovTXT_DataFinal_Click(object sender, EventArgs e)
        {
            // Same handling as the start date field. Because it writes through sender, the result
            // lands in whichever field was tapped.
            DateTime dateGet = ((TextView)sender).Text.ParseDateTime() ?? CRM.DAO.Contexto.Instance.DataHoraAtual;

            DatePickerDialog datePicker = new DatePickerDialog(this, (picker, arg) =>
            {
                //date selected
                ((TextView)sender).Text = arg.Date.ToString(MobileContext.Instance.getDateTimeFormat().ShortDatePattern);
                PreencheListAnaliseLeite();
            }, dateGet.Year, dateGet.Month - 1, dateGet.Day);



            datePicker.SetButton2(GetString(Resource.String.btnLimpar), (s1, s2) =>
            {
                ((TextView)sender).Text = "";
                PreencheListAnaliseLeite();
            });

            datePicker.Show();
        }
    }
}
