/*
 * Appends one CSV row per action to AtaLogFile.csv through the file service. The action's header
 * line is written first, but only when the file does not yet exist.
 */
namespace Syranex.Ata.Spec.Logging
{
	public class AtaLog
	{
		private readonly IFileService _fileService;

		private const string LogFileName = "AtaLogFile.csv";

		public AtaLog(IFileService fileService)
		{
			_fileService = fileService;
		}

		public void Write(AtaLoggingActionBase action)
		{
			if (!_fileService.Exists(LogFileName))
			{
				_fileService.WriteToFile(LogFileName, action.HeaderString);
			}

			_fileService.AppendToFile(LogFileName, action.ToString());
		}
	}
}
