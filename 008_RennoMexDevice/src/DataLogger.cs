/*
 * Delegate through which a logger report is shown for a given WhereClause filter.
 */
using RennoMex.AlsaRa;
using RennoMex.Interface;
using System.Windows.Forms;
using RennoMex.Device;
using RennoMex.CommonLib;
using RennoMex.Data;
using RennoMex.Language;
namespace RennoMex.Device
{
	public delegate void DisplayLoggerReport(WhereClause WhereClause);
}
