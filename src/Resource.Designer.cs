namespace Encore.ConstantNotifications.Android {
  
  
  public class Resource : global::_Microsoft.Android.Resource.Designer.Resource {
  }
}
