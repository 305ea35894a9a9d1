namespace vellaro.logiVis.View {
   /// <summary>
   /// Outcome of LvCtrlBase.UpdateView.
   /// </summary>
   public enum LvUpdateViewResult {
      Ok,
      Error,
      Incomplete,
      OutOfRange
   }
}
