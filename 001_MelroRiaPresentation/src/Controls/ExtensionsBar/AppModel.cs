namespace MelroRia.Presentation.Controls.ExtensionsBar
{
	/// <summary>
	/// Plain data with no change notification. ExtraItem writes Installed back into it, so it is
	/// shared with whoever made it.
	/// </summary>
	public class AppModel
	{
		/// <summary>
		/// Id
		/// </summary>
		public string Id { get; set; }

		/// <summary> 
		/// Имя
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Иконка
		/// </summary>
		public byte[] Icon { get; set; }

		/// <summary>
		/// Подсказка
		/// </summary>
		public string Tooltip { get; set; }

		/// <summary>
		/// Описание
		/// </summary>
		public string Description { get; set; }

		/// <summary>
		/// Об'ект активен
		/// </summary>
		public bool IsActive { get; set; }

		/// <summary>
		/// Плагин установлен
		/// </summary>
		public bool Installed { get; set; }
	}
}
