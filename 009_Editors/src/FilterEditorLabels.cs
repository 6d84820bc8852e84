namespace Editors {
}
