using Android.App;
using Android.Content.PM;
using Android.OS;
using com.pelnedex.crm.activities.plantio;

namespace com.pelnedex.crm.activities.colheita
{
    /// <summary>
    /// The images of a harvest. A harvest is a PLANTIOCOLHEITA record, so its images are the
    /// planting/harvest images of that record: the screen is the planting/harvest image list,
    /// opened with the harvest's id (extra "IDColheita").
    /// </summary>
    [Activity(
        Label = "ConsultaColheitaImagemActivity",
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize
    )]
    public class ConsultaColheitaImagemActivity : ConsultaPlantioColheitaImagemActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            if (!Intent.HasExtra("IDPlantioColheita"))
                Intent.PutExtra("IDPlantioColheita", Intent.GetLongExtra("IDColheita", -1));
            base.OnCreate(bundle);
        }
    }
}
