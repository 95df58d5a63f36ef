// The studio's own namespaces that some files import and take nothing from.
namespace GAMEVALUE { }
namespace GHUtils { }
